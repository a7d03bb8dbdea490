/*
 * Keeps the child background layers scrolling in a loop. Each frame, Update checks every layer
 * against the backdrop sprite's half size plus the layer's half size. Once a layer has gone past
 * that edge, it is pushed back along the reverse of its move direction so it comes in again from
 * the far side. SetUp must run first: Update, InitColor and LerpAlpha read the layers and
 * backRenderer fields directly rather than through the lazy properties. LerpAlpha scales the
 * backdrop alpha from the color captured in SetUp and passes t on to each layer.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class BackGroundScroller : MonoBehaviour
    {
        /// <summary>
        /// Extra margin added per axis to the wrap threshold; its magnitude is also added to the
        /// pushback distance.
        /// </summary>
        [SerializeField]
        [Header("消滅・再開位置の調節")]
        Vector2 adjustRect = Vector2.zero;

        SpriteRenderer backRenderer;
        BackGroundLayer[] layers;
        /// <summary>
        /// Stays white until SetUp copies the renderer's own color into it.
        /// </summary>
        Color baseColor = Color.white;

        public SpriteRenderer BackRenderer
        {
            get
            {
                if (backRenderer == null)
                {
                    backRenderer = GetComponent<SpriteRenderer>();
                }

                return backRenderer;
            }
        }

        public BackGroundLayer[] Layers
        {
            get
            {
                if (layers == null)
                {
                    layers = GetComponentsInChildren<BackGroundLayer>();
                }

                return layers;
            }
        }

        public void InitColor()
        {
            BackRenderer.color = baseColor;
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i].InitColor();
            }
        }

        public void LerpAlpha(float t)
        {
            // Alpha is scaled from the captured base, not the current color, so a base alpha of
            // 0.8 with t 0.5 always gives 0.4.
            float a = baseColor.a * t;
            var color = backRenderer.color;

            color.a = a;
            backRenderer.color = color;

            for (int i = 0; i < layers.Length; i++)
            {
                layers[i].LerpAlpha(t);
            }
        }

        public void SetUp()
        {
            backRenderer = GetComponent<SpriteRenderer>();
            baseColor = backRenderer.color;

            layers = GetComponentsInChildren<BackGroundLayer>();
            foreach (var l in layers)
            {
                l.SetUp();
            }
        }

        void Update()
        {
            for (int i = 0; i < layers.Length; i++)
            {
                SetInversePosition(layers[i]);
            }
        }

        void SetInversePosition(BackGroundLayer layer)
        {
            // A product is negative when position and move direction have opposite signs on that
            // axis, meaning the layer is still on its approach side.
            float productX = layer.transform.localPosition.x * layer.MoveVec.x;
            float productY = layer.transform.localPosition.y * layer.MoveVec.y;

            //！！背景画像には右と上にスクロールする前提のものしかない
            if (productX < 0f && productY < 0f)
            {
                return;
            }

            var layerSize = layer.LayerRenderer.sprite.bounds.size;
            var backSize = backRenderer.sprite.bounds.size;

            float distanceX = Mathf.Abs(layer.transform.localPosition.x);
            // A layer is fully off the backdrop once its center is this far out; for example, a
            // backdrop width of 10 and a layer width of 6 give 8.
            float checkX = backSize.x / 2f + layerSize.x / 2f;

            float distanceY = Mathf.Abs(layer.transform.localPosition.y);
            float checkY = backSize.y / 2f + layerSize.y / 2f;

            if (distanceX > checkX + adjustRect.x || distanceY > checkY + adjustRect.y)
            {
                // Moving right or not at all (x >= 0) targets the negative edge, -checkX, which is
                // the side the layer must come back in from.
                int signX = layer.MoveVec.x >= 0f ? -1 : 1;
                var vecX = layer.transform.localPosition;
                vecX.x = signX * checkX;

                int signY = layer.MoveVec.y >= 0f ? -1 : 1;
                var vecY = layer.transform.localPosition;
                vecY.y = signY * checkY;

                // Each displacement is the move needed along one axis alone to reach that opposite
                // edge.
                var xDisplacement = vecX - layer.transform.localPosition;
                var yDisplacement = vecY - layer.transform.localPosition;

                var inverseVec = -layer.MoveVec;
                // Both axis displacements are turned into distances along inverseVec, and the
                // shorter is used, so the layer stops at whichever edge it reaches first.
                float xLength = CalcAddVecLength(xDisplacement, inverseVec);
                float yLength = CalcAddVecLength(yDisplacement, inverseVec);
                if (xLength < yLength)
                {
                    layer.transform.localPosition += inverseVec.normalized * (xLength + adjustRect.magnitude);
                }
                else
                {
                    layer.transform.localPosition += inverseVec.normalized * (yLength + adjustRect.magnitude);
                }
            }
        }

        /// <summary>
        /// Returns |v1| divided by the cosine between the vectors, which is the length along v2
        /// whose projection onto v1 equals |v1|; for example, v1 (-16,0,0) and v2 (-1,-1,0) give 16
        /// / 0.707 ≈ 22.6.
        /// </summary>
        float CalcAddVecLength(Vector3 v1, Vector3 v2)
        {
            float cos = Vector3.Dot(v1.normalized, v2.normalized);
            return v1.magnitude / cos;
        }
    }
}
