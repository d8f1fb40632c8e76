/*
 * Editor helper that turns numerically named children into chapter-screen elements and then
 * removes itself. Children are sorted by the number in their name and alternately assigned lesson
 * (with a box collider) and game (with a circle collider), with each lesson-game pair sharing one
 * ID counted from 1.
 */
using SelbeRio.Common;
using SelbeRio.Interface.CapitolInterface;
using UnityEngine;
using System;
using System.Collections.Generic;





namespace SelbeRio.Interface.InterfacePlayList
{
	[ExecuteInEditMode]
	public class CapButtonResolver : MonoBehaviour
	{
		public void Awake()
		{
			List<GameObject> objects = new List<GameObject>();
			foreach (Transform t in gameObject.transform)
			{
				var value = 0;
				// Children whose names are not plain integers are skipped.
				if (int.TryParse(t.name, out value))
				{
					objects.Add(t.gameObject);
				}
			}

			// The component is destroyed first, but the rest of Awake still runs in this call.
			DestroyImmediate(this);
			objects.Sort(compareNumberName);
			
			Debug.Log(ArrayUtils.ArrayToString(objects.ToArray()));

			int currentIndex = 1;

			for (int i = 0; i < objects.Count; i++)
			{
				var go = objects[i];
				Element element = go.AddComponent<Element>();
				// Even positions become lessons and odd positions games; e.g. children
				// "3","1","7","5" sort to 1,3,5,7 and become lesson 1, game 1, lesson 2, game 2.
				if (i == 0 || i % 2 == 0)
				{
					element.type = CapElementType.LESSON;
					element.ElementID = currentIndex;

					go.AddComponent<BoxCollider2D>();
				}
				else
				{
					element.type = CapElementType.GAME;
					element.ElementID = currentIndex;

					go.AddComponent<CircleCollider2D>();
					currentIndex++;
				}
				
			}



		}

		/// <summary>
		/// Compares numerically, so "10" sorts after "9".
		/// </summary>
		int compareNumberName(GameObject a, GameObject b)
		{
			int numberA = int.Parse(a.name);
			int numberB = int.Parse(b.name);
			
			if (numberA == numberB)
				return 0;

			if (numberA < numberB)
				return -1;
			else
				return 1;
		}

	}
}
