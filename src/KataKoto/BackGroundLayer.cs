/*
 * Moves a sprite layer at a constant local velocity every frame and fades it relative to the
 * colour captured in SetUp. SetUp must run before InitColor or LerpAlpha, because both use the
 * stored colour, which is white until then.
 */
using UnityEngine;

namespace TelvaBex.KataKoto
{
    public class BackGroundLayer : MonoBehaviour
    {
        [SerializeField] private Vector3 moveVec = default;

        private SpriteRenderer layerRenderer = default;
        private Color baseColor = Color.white;

        public SpriteRenderer LayerRenderer
        {
            get
            {
                if (layerRenderer == null)
                {
                    layerRenderer = GetComponent<SpriteRenderer>();
                }
                return layerRenderer;
            }
        }

        public Vector3 MoveVec => moveVec;
        
        public void SetUp()
        {
            layerRenderer = GetComponent<SpriteRenderer>();
            baseColor = layerRenderer.color;
        }

        public void InitColor()
        {
            LayerRenderer.color = baseColor;
        }

        public void LerpAlpha(float t)
        {
            var color = LayerRenderer.color;
            // t scales the alpha captured at setup rather than the current alpha: base 0.8 with t
            // 0.5 gives 0.4. The RGB channels keep their current values.
            color.a = baseColor.a * t;
            LayerRenderer.color = color;
        }

        private void Update()
        {
            // moveVec is in units per second; multiplying by deltaTime keeps the drift the same at
            // any frame rate.
            transform.localPosition += (moveVec * Time.deltaTime);
        }
    }
}
