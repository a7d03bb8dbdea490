/*
 * Maps import names to assets and skips null or unnamed items. With duplicate names the later
 * addition replaces the earlier one, and a missing name returns null.
 */
using System.Collections.Generic;

namespace TelvaBex
{
	public class ImportableObjectDictionary<T> where T : ImportableObjectBase
	{
		/// <summary>
		/// インポート名をキーとしたデータ辞書
		/// </summary>
		private Dictionary<string,T> dictionary = new Dictionary<string, T>();

		/// <summary>
		/// 汎用的なデータ辞書に追加
		/// </summary>
		/// <param name="importableObject"></param>
		public void Add( T importableObject )
		{
			if( importableObject == null )
			{
				return;
			}

			//キーがなければ戻る
			if ( string.IsNullOrEmpty( importableObject.importName ) )
			{
				return;
			}

			// Assigning through the indexer instead of calling Add makes a repeated name overwrite
			// the entry rather than throw.
			dictionary[ importableObject.importName ] = importableObject;
		}

		/// <summary>
		/// インポート名で検索
		/// </summary>
		/// <param name="importName"></param>
		/// <returns></returns>
		public T Find( string importName )
		{
			T excelData = null;
			// A null importName makes TryGetValue throw ArgumentNullException.
			dictionary.TryGetValue( importName, out excelData );
			return excelData;
		}
	}
}
