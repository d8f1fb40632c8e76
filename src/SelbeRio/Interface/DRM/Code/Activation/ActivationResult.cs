/*
 * Holds one activation or verification outcome, built either from a server JSON reply (Parse) or
 * locally (CreateNew, ReadFromFile). Verify checks that the state flags are consistent, then
 * recomputes a signature and compares it with Signature. The signature covers both flags,
 * AuthString, Key, Metadata, ActivationID, Timestamp and NONCE, so changing any of these after
 * signing makes Verify fail. Save and ReadFromFile store the same fields in the "user_info" save
 * file.
 */
using System;
using EduSoft.Json;
using EduSoft.Json.Converters;
using SelbeRio.Data;
using SimpleJSON;
using UnityEngine;



namespace SelbeRio.Interface.DRM.Code.Activation
{
	public class ActivationResult
	{
		private const long EXPIRY_THRESHOLD = 604800; //7 days

		public int ActivationID = -1;
		public bool Error;
		public bool Activated;
		public string Key = "";
		public string AuthString = "";
		public ActivationResultMetadata Metadata;
		public long NONCE;
		public long Timestamp;
		public string Signature = "";

		/// <summary>
		/// Instances come only from Parse, ReadFromFile or CreateNew.
		/// </summary>
		private ActivationResult()
		{
		}

		/// <summary>
		/// An activated result needs an ID and a non-empty key and auth string, and a result
		/// flagged both Error and Activated is rejected; only then is the signature compared.
		/// </summary>
		public bool Verify()
		{
			//Validate acordingly with activation state
			if (Activated)
			{
				if (ActivationID == -1 || string.IsNullOrEmpty(Key) || string.IsNullOrEmpty(AuthString))
				{
					return false;
				}
			}

			if (Error)
			{
				if (Activated)
				{
					return false;
				}
			}

			return GetSignature() == Signature;
		}

		public static ActivationResult Parse(string resultString)
		{
			JsonSerializerSettings sett = new JsonSerializerSettings();
			// Enum fields such as Metadata are read from their names.
			var converter = new StringEnumConverter();
			sett.Converters.Add(converter);
			var ret = JsonConvert.DeserializeObject<ActivationResult>(resultString, sett);
			return ret;
		}

		private string GetRawSignatureString()
		{
			//IMPORTANT >> make sure this matches the api above if signature changes!
			return
				(Activated ? "true" : "false") +
				(Error ? "true" : "false") +

				AuthString +
				Key +

				Metadata.ToString() +
				ActivationID +
				Timestamp +
				NONCE;
		}

		private string GetSignature()
		{
			var crypto = new Crypto();
			return crypto.SignActivation(GetRawSignatureString(), ProductConfig.getInstance().ACTIVATION_SECRET);
		}

		/// <summary>
		/// A result counts as expired once more than EXPIRY_THRESHOLD seconds have passed since
		/// Timestamp.
		/// </summary>
		public bool IsExpired()
		{
			return DateTimeOffset.Now.ToUnixTimeSeconds() - Timestamp > EXPIRY_THRESHOLD;
		}

		/// <summary>
		/// A missing or malformed entry, e.g. a NONCE that fails long.Parse, throws; the whole load
		/// is then replaced with a CreateNew default.
		/// </summary>
		public static ActivationResult ReadFromFile()
		{
			ActivationResult x = new ActivationResult();
			JSONSaveFile saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "user_info");
			try
			{
				if (saveFile.newSaveFile)
				{
					x = CreateNew();
				}
				else
				{
					ActivationResultMetadata metadata;
					// An unknown metadata name falls back to UNKNOWN instead of failing the load.
					if (!Enum.TryParse(saveFile["Metadata"].Value, out metadata))
					{
						metadata = ActivationResultMetadata.UNKNOWN;
					}
					x.Error = saveFile["Error"].AsBool;
					x.Activated = saveFile["Activated"].AsBool;
					x.ActivationID = saveFile["ActivationID"].AsInt;
					x.Metadata = metadata;
					x.NONCE = long.Parse(saveFile["NONCE"].Value);
					x.Timestamp = long.Parse(saveFile["Timestamp"].Value);
					x.Signature = saveFile["Signature"].Value;
					x.Key = saveFile["Key"].Value;
					x.AuthString = saveFile["AuthString"].Value;
				}
			}
			catch
			{
				x = CreateNew();
			}

			return x;
		}

		public static ActivationResult CreateNew(bool error = false, ActivationResultMetadata metadata = ActivationResultMetadata.UNKNOWN)
		{
			ActivationResult result = new ActivationResult
			{
				Error = error,
				Metadata = metadata
			};
			// Signed after the fields are set, so Verify on the new instance passes.
			result.Signature = result.GetSignature();
			return result;
		}

		public void Save()
		{
			CreateUpdatedSavefileInstance().flush();
		}

		/// <summary>
		/// Writes every signed field under the keys that ReadFromFile reads, with the long values
		/// stored as strings.
		/// </summary>
		private JSONSaveFile CreateUpdatedSavefileInstance()
		{
			JSONSaveFile saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME, "user_info");
			saveFile["Error"].AsBool = Error;
			saveFile["Activated"].AsBool = Activated;
			saveFile["ActivationID"].AsInt = ActivationID;
			saveFile["Key"] = Key;
			saveFile["AuthString"] = AuthString;
			saveFile["Metadata"] = Metadata.ToString();
			saveFile["NONCE"] = NONCE.ToString();
			saveFile["Timestamp"] = Timestamp.ToString();
			saveFile["Signature"] = Signature;
			return saveFile;
		}

		/// <summary>
		/// Returns the JSON that Save would write, without writing it.
		/// </summary>
		public override string ToString()
		{
			return CreateUpdatedSavefileInstance().curSaveFile.ToString();
		}
	}
}
