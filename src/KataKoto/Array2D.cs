using System;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// Serializable 2D array kept in one array, indexed [z, x]: RowCount cells along x,
    /// ColumnCount along z.
    /// </summary>
    [Serializable]
    public class Array2D<T>
    {
        [SerializeField]
        private int rowCount = 0;

        [SerializeField]
        private int columnCount = 0;

        [SerializeField]
        protected T[] array = new T[0];

        public int RowCount { get => rowCount; }
        public int ColumnCount { get => columnCount; }

        public T this[int z, int x]
        {
            get => array[x + rowCount * z];
            set => array[x + rowCount * z] = value;
        }

        /// <summary>
        /// サイズを変える（全セルが空になる）
        /// </summary>
        public void Resize(int rowCount, int columnCount)
        {
            this.rowCount = rowCount;
            this.columnCount = columnCount;
            array = new T[rowCount * columnCount];
        }
    }
}
