/*
 * Supplies an Excel path for each list asset, falling back to the asset's own name when none is
 * set.
 */
using UnityEngine;

namespace TelvaBex
{
	public class ImportableObjectListBase : ScriptableObject
	{
		[SerializeField]
		private string importExcelPath;

		public string ImportExcelPath
		{
			get
			{
				if( !string.IsNullOrEmpty( importExcelPath ) )
				{
					return importExcelPath;
				}
				return this.name;
			}
		}

	}
}
