/*
 * Declares a component with only an empty constructor and no fields or behavior.
 */
using UnityEngine;

namespace SydaTia.Game
{
	public class CustomShaderFinder : MonoBehaviour
	{
		public CustomShaderFinder ()
		{
		}
	}
}
