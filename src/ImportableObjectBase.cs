/*
 * Base asset type whose importName serves as its lookup key.
 */
using UnityEngine;

namespace TelvaBex
{
	public class ImportableObjectBase : ScriptableObject 
	{
		public string importName;
	}
}
