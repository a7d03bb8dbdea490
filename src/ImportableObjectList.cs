/*
 * A serialized list of importable assets. Each call to MakeDictionary turns it into a fresh lookup
 * in list order and passes over null entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TelvaBex
{
	public class ImportableObjectList<T> : ImportableObjectListBase where T : ImportableObjectBase
	{
		public List<T> list = new List<T>();

		/// <summary>
		/// リストから辞書を作成する
		/// </summary>
		/// <returns></returns>
		public ImportableObjectDictionary<T> MakeDictionary()
		{
			var result = new ImportableObjectDictionary<T>();
			foreach( var item in list )
			{
				if( item == null)
				{
					continue;
				}
				result.Add( item );
			}
			return result;
		}

	}
}
