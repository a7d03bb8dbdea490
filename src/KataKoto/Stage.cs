/*
 * Builds and runs the floor grid of panels. Setup destroys old panels and fills a rowPanels ×
 * columnPanels grid from stage data or from random panel data, then rebuilds the erased flags and
 * the remaining count. Cell (x, z) sits at index x + rowPanels × z, and GetPanel,
 * OnPlayerLeavePanel and SetUpFeverMode all use this formula. OnPlayerLeavePanel erases matching
 * panels, lowers RemainPanels and plays feedback. SetUpFeverMode recolours panels outward in
 * rings, and SetUpDefaultMode restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace TelvaBex.KataKoto
{
	/// <summary>
	/// ステージの描画を行うクラス
	/// </summary>
	public class Stage : MonoBehaviour
	{
	    #region Constant Fields

        /// <summary>正面・背面パネル数の最大値</summary>
        private const int MaxSidePanels = 15;
        /// <summary>正面・背面パネル数の最小値</summary>
        private const int MinSidePanels = 3;
        /// <summary>正面・背面パネル判定のためのレイのZ座標</summary>
        private static readonly float PanelCheckDistance = 1.0f;

        #endregion

        /// <summary>パネルデータリスト, ランダムなパネルを生成するときに利用される</summary>
        [SerializeField] private PanelDataList panelDataList = default;
        /// <summary>横に並べるパネルの個数</summary>
	    [Range(MinSidePanels, MaxSidePanels)]
	    [Tooltip("横のパネル個数")]
        [SerializeField] private int rowPanels = 5;
        /// <summary>縦に並べるパネルの個数</summary>
        [Range(MinSidePanels, MaxSidePanels)]
        [Tooltip("縦のパネル個数")]
        [SerializeField] private int columnPanels = 5;
        /// <summary>ランダムパネルサイズを有効にするか</summary>
	    [SerializeField] private bool randomPanelSize = default;
        /// <summary>パネルが消える時間</summary>
        [SerializeField] private float eraseDuration = 0.5f;
        /// <summary>ワイプのエフェクトオブジェクト</summary>
        [SerializeField] private GameObject wipeOutEffect = default;

        /// <summary>パネルの基準座標（左手前にあるパネルの座標）</summary>
        private Vector3 panelBasePosition = Vector3.zero;
        /// <summary>パネルの配列</summary>
        private Panel[] panels = default;
        /// <summary>ブロックが消去済みかどうか</summary>
        private bool[] isErasedPanels = default;

        /// <summary>残りパネル数</summary>
        private ReactiveProperty<int> remainPanels = new ReactiveProperty<int>();

        /// <summary>足場判定のためにレイを飛ばした座標, Gizmoによる表示に利用する</summary>
        private Vector3 panelCheckPosition = Vector3.zero;

        /// <summary>残りパネル数</summary>
        public IReadOnlyReactiveProperty<int> RemainPanels => remainPanels;

	    /// <summary>
	    /// 初期化（デバッグビルドではCキーで残りパネルを0にする）
	    /// </summary>
	    /// <param name="gameModel">ゲームのModel</param>
	    public void Initialize(GameModel gameModel)
	    {
	        // In debug builds only, pressing C sets the remaining count to 0, so observers of
	        // RemainPanels receive 0 at once. The subscription lives as long as this component.
	        if (Debug.isDebugBuild)
	        {
                this.UpdateAsObservable()
	                .Where(_ => Input.GetKeyDown(KeyCode.C))
	                .Subscribe(_ =>
	                {
	                    remainPanels.Value = 0;
	                })
	                .AddTo(this);
	        }
	    }

	    /// <summary>
	    /// ステージデータを反映する
	    /// </summary>
	    /// <param name="stageStructureData">反映するステージデータ, nullの場合はランダムパネルを生成する</param>
        public void Setup(StageStructureData stageStructureData)
        {
            // 既存のもの削除
            DestroyPanels();

            // nullかどうか
            if (stageStructureData != null && stageStructureData.stageData)
            {
                // stageDataから生成
                var stageData = stageStructureData.stageData;
                // The data's own row and column counts replace the Inspector values from here on.
                CreatePanelsFromData(stageData);
            }
            else
            {
                // ランダムなパネルを生成
                CreateRandomPanels();
            }
        }

        /// <summary>
        /// 指定した位置から指定した向きにレイを飛ばし，移動出来るかどうか判定する
        /// </summary>
        /// <param name="position">開始地点</param>
        /// <param name="direction">方向ベクトル</param>
        /// <returns>移動出来るかどうか(足場の有無)(移動可能なパネル：true)</returns>
	    public bool IsMovablePanel(Vector3 position, Vector3 direction)
        {
            // The probe point is one step ahead of position. It is kept in a field so the
            // play-mode gizmo can draw the ray.
            this.panelCheckPosition = position + direction;

            // キャラクター頭上からレイを飛ばして足場を確認する
            if (Physics.Raycast(panelCheckPosition, Vector3.down, out var hit,
                                PanelCheckDistance))
            {
                // レイが足場のColliderに当たった場合
                var panel = hit.transform.GetComponentInChildren<Panel>();
                // Expects each collider within 1 unit below to carry a Panel on itself or a child.
                // Only walkable data allows the move.
                if (panel.Data.IsWalkable)
                {
                    // walkableがtrueなら移動可能
                    return true;
                }
            }

            // Returns false when nothing is hit within PanelCheckDistance, or when the panel hit
            // is not walkable.
            return false;
        }

        /// <summary>
        /// 指定したPanelResultからPanelインスタンスを取得（ない場合はnull）
        /// </summary>
        /// <param name="result">対象のPanelResult</param>
        /// <param name="row">行の取得先</param>
        /// <param name="column">列の取得先</param>
        /// <returns>対象のパネルインスタンス</returns>
	    public Panel GetPanel(PanelResult result, out int row, out int column)
        {
            // Uses world x and z offsets from the grid origin, rounded to whole cells: x 2.4 gives
            // row 2, and z 3.6 gives column 4.
            var rowFloat = (result.Position.x - this.panelBasePosition.x);
            var columnFloat = (result.Position.z - this.panelBasePosition.z);
            row = Mathf.RoundToInt(rowFloat);
            column = Mathf.RoundToInt(columnFloat);
            // Off-grid positions return null, but row and column still hold the rounded values.
            if (0 <= row && row < this.rowPanels && 0 <= column && column < columnPanels)
            {
                // Row-major in x: with rowPanels 5, row 2 and column 4 give index 22.
                var index = row + this.rowPanels * column;
                return this.panels[index];
            }

            return null;
        }

        /// <summary>
        /// プレイヤーが特定のパネルから離れたタイミングで呼ばれるメソッド
        /// </summary>
        /// <param name="result">対象のパネル情報</param>
        /// <param name="gimmickModel">ギミックのModel</param>
        /// <returns>消去できたかどうか</returns>
        public bool OnPlayerLeavePanel(PanelResult result, GimmickModeModel gimmickModel)
        {
            // In fever mode the colour match is skipped, and erasable panels count even when
            // OnPanelErased refuses them.
            var isFever = gimmickModel.Mode.Value == GimmickModeModel.PlayMode.Fever;

            // プレイヤーが去った先のパネルを取得
            var panel = GetPanel(result, out var row, out var column);
            // Computed before the null check, but only used once the panel is known to be inside
            // the grid.
            var index = row + this.rowPanels * column;

            if (panel == null)
            {
                // 配列の外なので何もしない
                return false;
            }

            // 消去できるパネルかどうか
            var isErasablePanel = IsErasablePanel(panel, index);

            // このパネルでよいかどうか（色による分別） 
            var isMatchColor = isFever || panel.IsMatchPanel(result.Data);

            // パネルを取る条件 （消去出来るパネル && このパネルでよい）
            var isErase = isErasablePanel && isMatchColor;

            if (isErase)
            {
                // 消去成功
                var isErased = panel.OnPanelErased(result.Data);
                // isErase can be true while this inner check fails. Then the panel is not counted,
                // but the method still returns true and effects may play.
                if (isFever || isErased)
                {
                    // The panel is marked before the count drops, so a later leave of the same
                    // cell fails IsErasablePanel and cannot count twice.
                    isErasedPanels[index] = true;
                    remainPanels.Value--;

                    // Fades alpha to 0 while lifting the content 2 units, both over eraseDuration.
                    // In fever the fade uses the fever panel's colour; otherwise it uses the
                    // panel's own colour.
                    var seq = DOTween.Sequence();
                    var alpha = panel.Data.color.a;
                    var eraseColor = isFever ? gimmickModel.Panel.Value.color : panel.Data.color;
                    // 軽くフェードアウト
                    seq.Append(
                        // ReSharper disable once ImplicitlyCapturedClosure
                        DOTween.To(() => alpha,
                                   (value) =>
                                   {
                                       // Each tween step writes a copy of eraseColor with the new
                                       // alpha, so RGB stays fixed while only alpha falls.
                                       alpha = value;
                                       var color = eraseColor;
                                       color.a = alpha;
                                       panel.SetColor(color);
                                   },
                                   0.0f,
                                   eraseDuration));
                    // Join runs the lift at the same time as the fade, not after it.
                    seq.Join(panel.ContentTransform.DOLocalMoveY(2.0f, eraseDuration)); // わずかに上昇させる
                    seq.Play();
                }
            }

            // 消失エフェクト、何かしら消失する系なら出現させる
            var existsEffect = panel.Data.IsGimmick;
            // Effects play for erased panels and also for gimmick panels when nothing was erased.
            if (isErase || existsEffect)
            {
                // 消失エフェクト
                var effectPrefab = result.Data.eraseEffect;
                // Effect priority: the fever panel's effect first, then the gimmick panel's own,
                // otherwise the one carried by result.Data.
                if (isFever)
                {
                    effectPrefab = gimmickModel.Panel.Value.eraseEffect;
                }
                else if (existsEffect)
                {
                    effectPrefab = panel.Data.eraseEffect;
                }

                // A null prefab skips the effect. The effect is parented to the panel, so it moves
                // with the panel.
                if (effectPrefab)
                {
                    Instantiate(effectPrefab, panel.transform);
                }
            }

            return isErase;
        }

        /// <summary>
        /// フィーバーモードの準備
        /// </summary>
        /// <param name="result">起点となるパネル情報</param>
        /// <param name="panelColor">塗り替えるパネルの色</param>
        /// <returns>コルーチン</returns>
        public IEnumerator SetUpFeverMode(PanelResult result, Color panelColor)
        {
            // Only row and column are needed here. If the centre lies off the grid, the bounds
            // checks below still filter every cell.
            GetPanel(result, out var row, out var column);
            // Rings grow until the radius reaches the longer side, one ring every 0.2 s: a 5 × 7
            // grid runs radii 0 to 6.
            var max = Mathf.Max(rowPanels, columnPanels);
            var baseIndex = row + column * rowPanels;

            // 円状に抜く
            var radius = 0;

            SingletonMonoBehaviour<SEPlayer>.Instance.PlayOneShot("se026");
            while (radius < max)
            {
                for (var z = -radius; z <= radius; z++)
                {
                    // A whole line of cells (fixed z) outside the grid is skipped.
                    if (column + z < 0 || column + z >= columnPanels)
                    {
                        continue;
                    }

                    for (var x = -radius; x <= radius; x++)
                    {
                        // Flat index of cell (row + x, column + z). The range check cannot catch
                        // wrapping into the next line, so the row check below is needed. With row
                        // 0 and x −1, the index lands on the previous line's last cell.
                        var index = baseIndex + (z * rowPanels + x);
                        if (index < 0 || panels.Length <= index)
                        {
                            // 存在しないパネルは処理対象外
                            continue;
                        }

                        if (row + x < 0 || row + x >= rowPanels)
                        {
                            // 行数外は処理しない
                            continue;
                        }

                        // Cells that are already erased, including those hidden from the start,
                        // keep their state.
                        if (isErasedPanels[index])
                        {
                            // 消されたブロックは処理対象外
                            continue;
                        }

                        if (!panels[index].Data.IsVisible)
                        {
                            // 消されたブロックは処理対象外
                            continue;
                        }

                        if (!panels[index].Data.IsErasable)
                        {
                            // 消せないパネルは処理対象外
                            continue;
                        }

                        // Only cells on the border of the square ring, where |x| or |z| equals
                        // radius, are painted; earlier rings covered the inner cells. Radius 0
                        // paints just the centre.
                        var isStraightZ = Mathf.Abs(x) == radius;
                        var isStraightX = Mathf.Abs(z) == radius;
                        if (!(isStraightZ || isStraightX))
                        {
                            continue;
                        }

                        // 真っ直ぐ伸びる場合はワイプエフェクト
                        var pos = panels[index].gameObject.transform.position;
                        // Side edges (|x| = radius, corners included) get a wipe turned 90° or
                        // 270° around Y depending on the side. Front and back edges use 0° or
                        // 180°.
                        if (isStraightZ)
                        {
                            var rotY = x < 0 ? 90f : 270f;
                            Instantiate(wipeOutEffect, pos, Quaternion.Euler(-90.0f, rotY, 0.0f));
                        }
                        else
                        {
                            var rotY = z < 0 ? 0f : 180f;
                            Instantiate(wipeOutEffect, pos, Quaternion.Euler(-90.0f, rotY, 0.0f));
                        }

                        panels[index].SetColor(panelColor);
                    }
                }

                radius++;
                // Pauses between rings, so the caller must run this as a coroutine.
                yield return new WaitForSeconds(0.2f);
            }
        }

        /// <summary>
        /// Gives every visible, non-erased panel the colour its CurrentPanel reports, which undoes
        /// fever recolouring.
        /// </summary>
        public void SetUpDefaultMode()
        {
            for (var idx = 0; idx < panels.Length; idx++)
            {
                if (isErasedPanels[idx])
                {
                    // 消えたブロック対象外
                    continue;
                }

                if (!panels[idx].Data.IsVisible)
                {
                    // 消えたブロック対象外
                    continue;
                }
                
                // 現在のパネルの色に戻す
                var color = panels[idx].CurrentPanel.color;
                panels[idx].SetColor(color);
            }
        }

        /// <summary>
        /// 消去可能なパネルかどうか判定する
        /// </summary>
        private bool IsErasablePanel(Panel panel, int index)
        {
            // Only erasable panels that are not yet marked as erased qualify. Invisible ones are
            // already marked by SetUpErasePanels.
            if (!panel.Data.IsErasable)
            {
                // 消去不可
                return false;
            }

            if (isErasedPanels[index])
            {
                // 消去済み
                return false;
            }

            return true;
        }

        /// <summary>
        /// ランダムにパネルを生成する
        /// </summary>
        private void CreateRandomPanels()
        {
            // ランダムサイズの場合は縦横の個数を決める
            if (randomPanelSize)
            {
                // The int overload of Random.Range excludes its maximum, so the +1 makes 15
                // reachable. The result is a square grid with sides from 3 to 15.
                var rowcol = Random.Range(MinSidePanels, MaxSidePanels + 1);
                rowPanels = columnPanels = rowcol;
            }
            // The earlier array was nulled by DestroyPanels, so a new one is sized for this grid.
            panels = new Panel[rowPanels * columnPanels];

            // 横にZ方向、縦にX方向のパネル
            for (var z = 0; z < columnPanels; z++)
            {
                for (var x = 0; x < rowPanels; x++)
                {
                    var name = string.Format("Panel_{0}_{1}", x, z);
                    // Cells are spaced Panel.Length apart, starting at panelBasePosition.
                    var pos  = new Vector3(
                            panelBasePosition.x + (Panel.Length * x),
                            panelBasePosition.y,
                            panelBasePosition.z + (Panel.Length * z));
                    var data = StageEditUtility.CreateRandomPanelData(panelDataList);

                    // Stored at index x + rowPanels × z: with rowPanels 5, x 2 and z 3, that is
                    // 17.
                    panels[x + rowPanels * z] = InstantiatePanel(name, pos, data);
                }
            }

            // ステージ消去タイプのパネル初期化も行う
            SetUpErasePanels();

            // 残りパネル初期化
            SetUpRemainPanels();
        }

        /// <summary>
        /// ステージデータよりパネルを生成する
        /// </summary>
        /// <param name="stageData">ステージデータ</param>
        private void CreatePanelsFromData(StageData stageData)
        {
            // These counts replace the Inspector values, and GetPanel and the fever rings read
            // them later.
            rowPanels = stageData.contents.RowCount;
            columnPanels = stageData.contents.ColumnCount;
            panels = new Panel[rowPanels * columnPanels];

            // 横にZ方向、縦にX方向のパネル
            for (var z = 0; z < columnPanels; z++)
            {
                for (var x = 0; x < rowPanels; x++)
                {
                    var name = string.Format("Panel_{0}_{1}", x, z);
                    var pos = new Vector3(
                            panelBasePosition.x + (Panel.Length * x),
                            panelBasePosition.y,
                            panelBasePosition.z + (Panel.Length * z));
                    // contents is indexed [z, x], column first, unlike the flat panels index.
                    var data = stageData.contents[z, x];

                    var index = x + rowPanels * z;
                    panels[index] = InstantiatePanel(name, pos, data);
                    // Invisible cells still get a panel object with only its content hidden, so
                    // the flat index stays dense.
                    panels[index].ContentTransform.gameObject.SetActive(data.IsVisible);
                }
            }

            // ステージ消去タイプのパネル初期化も行う
            SetUpErasePanels();

            // 残りパネル初期化う
            SetUpRemainPanels();
        }

        /// <summary>
        /// パネル用のゲームオブジェクトを生成する
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="pos">初期配置座標</param>
        /// <param name="data">パネルデータ</param>
        /// <returns>生成したゲームオブジェクト</returns>
        private Panel InstantiatePanel(string name, Vector3 pos, PanelData data)
        {
            // The prefab comes from each data entry, so panel types can differ per cell. Every
            // panel is parented to this stage.
            var panel = Instantiate(data.panelPrefab, transform);
            panel.name = name;
            panel.transform.localPosition = pos;
            panel.Data = data;
            return panel;
        }

        /// <summary>
        /// 消去パネルの初期化
        /// </summary>
	    private void SetUpErasePanels()
        {
            // Invisible panels start out flagged as erased, so the erase and fever logic skip
            // them.
            isErasedPanels = new bool[panels.Length];
            for (var idx = 0; idx < panels.Length; idx++)
            {
                var data = panels[idx].Data;
                isErasedPanels[idx] = !data.IsVisible;
            }
        }

        /// <summary>
        /// 残りパネルのセットアップ
        /// </summary>
        private void SetUpRemainPanels()
	    {
	        var cnt = 0;
            for (var idx = 0; idx < panels.Length; idx++)
            {
                var data = panels[idx].Data;
                // Only visible, erasable panels count toward the number left to clear.
                if (data.IsErasable && data.IsVisible)
                {
                    cnt++;
                }
            }

            remainPanels.Value = cnt;
        }

        /// <summary>
        /// 既存のパネルを削除する
        /// </summary>
        private void DestroyPanels()
        {
            // The first Setup call has no panels to destroy.
            if (panels == null)
            {
                return;
            }
            foreach (var panel in panels)
            {
                Destroy(panel.gameObject);
            }

            panels = null;
        }

        /// <summary>
        /// 可視化処理
        /// </summary>
        private void OnDrawGizmos()
        {
            var defaultCol = Gizmos.color;

            if (Application.isPlaying)
            {
                // プレイ中
                if (panelCheckPosition != Vector3.zero)
                {
                    // The ray is drawn only after IsMovablePanel has set a non-zero probe point.
                    Gizmos.color = Color.magenta;
                    Gizmos.DrawRay(panelCheckPosition, Vector3.down * PanelCheckDistance);
                }

            }
            else
            {
                Gizmos.color = new Color(0f, 0f, 0.5f, 0.5f);
                // In edit mode the grid lines start half a panel before the first cell, so they
                // run between cells. They use the Inspector row and column counts.
                var startPos = new Vector3(-Panel.HalfLength, 0f, -Panel.HalfLength);

                // グリッド線生成
                // 縦線
                for (var idx = 0; idx < (rowPanels + 1); idx++)
                {
                    var startPosition = new Vector3(startPos.x,
                                                    startPos.y,
                                                    startPos.z);
                    startPosition.x += (Panel.Length * idx);

                    var endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z);
                    endPosition.z += (Panel.Length * this.columnPanels);

                    Gizmos.DrawLine(startPosition, endPosition);
                }

                // 横線
                for (var idx = 0; idx < (this.columnPanels + 1); idx++)
                {
                    var startPosition = new Vector3(startPos.x,
                                                    startPos.y,
                                                    startPos.z);
                    startPosition.z += (Panel.Length * idx);

                    var endPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z);
                    endPosition.x += (Panel.Length * this.rowPanels);

                    Gizmos.DrawLine(startPosition, endPosition);
                }
            }

            // Restores the gizmo colour so later gizmo drawing is not tinted.
            Gizmos.color = defaultCol;
        }
    }
}
