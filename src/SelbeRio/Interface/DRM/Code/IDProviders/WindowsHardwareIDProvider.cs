using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using SelbeRio.Common;
using System.IO;

namespace SelbeRio.Interface.DRM.Code.IDProviders
{
	/// <summary>
	/// Unique Hardware ID provider for windows standalone, uses WMI query to query CPU Serial Number and Drive Serial Number.
	/// </summary>
	/// <description>
	/// Currently magic queries, would like a more generic version
	/// varName = new ManagementObjectSearcher("SELECT " + specqry + " FROM " + portname + ascnd)
	/// </description>
	class WindowsHardwareIDProvider : IDProviderBase
	{
		System.Threading.Tasks.Task<string> MainTask;

		/// <summary>
		/// This function begins fetching ID against windows machinery via WMIC.
		/// This can take more time than the game will be using in most of cases, sample times were between 31sec to 2mins in testing. 
		/// Fetching does not consume much resources, but its HDD exhaustive with just checking drive serial which DRM uses by default.
		/// </summary>
		public override void RequestID()
		{
			// The query runs once per provider. Later calls reuse the same task and start another
			// monitor, which dispatches the same result again.
			if (MainTask == null)
			{
				MainTask = Task<string>.Factory.StartNew(GetHWInfo);
				MainTask.ToString();
			}

			StandaloneCoroutineHelper.StartCoroutine(MonitorTask(MainTask), "WINDOWS_HARDWARE_ID_MONITOR", StandaloneCoroutineHelper.DestroyMode.DELAYED);
		}

		/// <summary>
		/// Coroutine that waits for thread to complete fething its data in background and returns it as ID.
		/// </summary>
		/// <param name="WindowsTask"></param>
		/// <returns></returns>
		private IEnumerator MonitorTask(Task<string> WindowsTask)
		{
			// Polls once a frame, so DispatchIDRecived runs from the coroutine rather than the
			// worker thread.
			while (WindowsTask.IsCompleted == false && WindowsTask.IsFaulted == false && WindowsTask.IsCanceled == false)
				yield return null;

			// A faulted or cancelled task becomes INVALID_ID, which CodeDRMBackend treats as
			// unsupported.
			if(WindowsTask.IsFaulted || WindowsTask.IsCanceled) {
				Debug.LogError("Fetching ID Failed!");
				DispatchIDRecived(INVALID_ID);
			}else{
				DispatchIDRecived(WindowsTask.Result);
			}
		}

		/// <summary>
		/// This is the external query that would return specific value from query and split it by semicols. Will also base64 encode the value so its not visible and
		/// all special characters are eliminated
		/// </summary>
		/// <param name="devName"></param>
		/// <param name="propName"></param>
		/// <returns></returns>
		private string GetHWInfo(string devName, string propName)
		{
			var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System),"wbem\\wmic.exe"))
			{
				CreateNoWindow = true,
				Arguments = devName + " GET " + propName,
				UseShellExecute = false, 
				WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden, 
				RedirectStandardOutput = true
			});
			p.WaitForExit();
			string str;
			List<string> results = new List<string>();
			while ((str = p.StandardOutput.ReadLine()) != null)
			{
				// Skips blank lines and the header row, which starts with the property name.
				if (!string.IsNullOrEmpty(str.Trim()) && !str.Trim().StartsWith(propName))
				{
					// Base64 contains no commas or semicolons, so the separators stay unambiguous.
					// For example, two drives give "x,y" within one field.
					results.Add(StringUtils.Base64Encode(str.Trim()));
				}
			}
			// If there are no values, this returns an empty string and leaves that field empty
			// between semicolons.
			return string.Join(",",results.ToArray());
		}


		/// <summary>
		/// This provider always returns OS_ID form its ID mechanism even if sometimes user can select if this provider or any other will be used
		/// </summary>
		/// <returns></returns>
		public override PlatformIDType GetIDType()
		{
			return PlatformIDType.Hardware_ID;
		}

		/// <summary>
		/// In this method, query all hardware that on its own may not be reliable, but when its concentennated it should provide a
		/// adequate uniqueness indentifier. Query for:
		/// - CPU Serial
		/// - Drive Serial
		/// - GPU Name
		/// - Ram Serial?
		/// - NIC Mac address
		/// - BIOS / BOARD uuid
		/// </summary>
		/// <returns></returns>
		private string GetHWInfo()
		{
			// The order and set of queries are part of the ID. Changing either gives a different
			// ID on every machine.
			return "" + GetHWInfo("CPU", "Name") + ";" +
				GetHWInfo("DiskDrive", "SerialNumber") + ";" +
				GetHWInfo("path Win32_VideoController", "Name")+";"
				+ GetHWInfo("MemoryChip", "Capacity") + ";"
				+ GetHWInfo("nic where \"PNPDeviceID LIKE 'PCI%'\"", "MacAddress") + ";"
				+ GetHWInfo("csproduct", "UUID")
				;
		}

	}
}
