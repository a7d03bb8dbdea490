/*
 * Keeps a list of instances of one prefab. It hands out the first inactive instance, grows the
 * list up to maxSpawn when all are in use, and after that reuses the first entry. An object counts
 * as free again once it is inactive in the hierarchy. Entries are never removed, and Start
 * pre-creates defaultSpawn inactive instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TelvaBex.KataKoto
{
    /// <summary>
    /// プレハブ生成プール
    /// </summary>
    public class PrefabObjectPool : MonoBehaviour
    {
        /// <summary>生成するプレハブ</summary>
        [SerializeField] private GameObject prefab = default;
        /// <summary>生成したオブジェクトの親（設定せずProjectbrowserでの管理もあり）</summary>
        [SerializeField] private Transform parent = default;

        /// <summary>事前に生成しておく数</summary>
        [SerializeField] private int defaultSpawn = 1;
        /// <summary>最大何体まで生成するか</summary>
        [SerializeField] private int maxSpawn = 5;

        /// <summary>プール</summary>
        private List<GameObject> pool = new List<GameObject>();

        private void Start()
        {
            // 事前生成
            for (var idx = 0; idx < defaultSpawn; idx++)
            {
                var obj = Instantiate(prefab, parent);
                pool.Add(obj);
                // Deactivated at once so the first lookup treats it as available.
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// 使用可能なオブジェクトを取得する
        /// </summary>
        /// <returns>オブジェクト</returns>
        public GameObject GetAvailableObj()
        {
            // 非アクティブなオブジェクトを返す
            var obj = pool.FirstOrDefault(item => !item.activeInHierarchy);
            if (obj != null)
            {
                // The match was inactive, so it is activated here before the caller gets it.
                if (!obj.activeInHierarchy)
                {
                    obj.SetActive(true);
                }

                return obj;
            }

            // プールが最大数を超えていない場合は、新たにプールに追加
            if (pool.Count < maxSpawn)
            {
                // A new instance keeps the prefab's own active state. Unlike the other branches,
                // it is not activated here.
                obj = Instantiate(prefab, parent);
                pool.Add(obj);
                return obj;
            }
            // プールが最大数を超えた場合は、先頭のものを使う
            else
            {
                // Once the pool is full and every entry is active (for example, all 5 with
                // maxSpawn 5), the first entry is handed out again while it is still in use.
                // First() throws if the list is empty.
                obj = pool.First();
                obj.SetActive(true);
                return obj;
            }
        }
    }
}
