/*
 * Places four border sprites around the play area from viewport-style anchors and switches the
 * player's health on or off. Setup turns the anchors into world positions using the camera's
 * top-right corner. PositionBorder then shows each sprite, moves it and stretches it along the
 * camera's width or height.
 */
using Game;
using UnityEngine;
using Utils;
using Utils.Cameras;

namespace PlayArea
{
    public class AreaBorders : ImprovedMono
    {
        public SpriteRenderer BorderTop;
        public SpriteRenderer BorderBottom;
        public SpriteRenderer BorderLeft;
        public SpriteRenderer BorderRight;

        public Health PlayerHealth;

        /// <summary>
        /// The default anchors leave margins of 10% at each side, 7.5% at the bottom and 10% at the
        /// top.
        /// </summary>
        public void Setup(bool healthActive)
        {
            var anchorMin = new Vector2(0.1f, 0.075f);
            var anchorMax = new Vector2(0.9f, 0.9f);
            
            this.Setup(healthActive, anchorMin, anchorMax);
        }

        public void Setup(bool healthActive, Vector2 bordersAnchorMin, Vector2 bordersAnchorMax)
        {
            this.PlayerHealth.Active = healthActive;

            // Viewport (1,1) at depth 10 gives the world top-right corner. Measured from the world
            // origin, an anchor a becomes (2a - 1) of that extent: a top anchor of 0.9 gives 0.8 ×
            // y, and a bottom anchor of 0.075 gives -0.85 × y.
            var screenBoundaries = GameCamera.MainCamera.ViewportToWorldPoint(new Vector3(1, 1, 10));
            
            this.PositionBorder(this.BorderTop, new Vector2(0, screenBoundaries.y * (1 - (1 - bordersAnchorMax.y) * 2)), true);
            this.PositionBorder(this.BorderBottom, new Vector2(0, -screenBoundaries.y * (1 - bordersAnchorMin.y * 2)), true);
            this.PositionBorder(this.BorderLeft, new Vector2(-screenBoundaries.x * (1 - bordersAnchorMin.x * 2), 0), false);
            this.PositionBorder(this.BorderRight, new Vector2(screenBoundaries.x * (1 - (1 - bordersAnchorMax.x) * 2), 0), false);
        }

        private void PositionBorder(SpriteRenderer sr, Vector2 position, bool isHorizontal)
        {
            sr.gameObject.SetActive(true);
            
            sr.transform.position = position;
            
            var camHeight = GameCamera.MainCamera.orthographicSize * 2;
            // The width comes from the orthographic height times the screen aspect: a height of 10
            // at 1920×1080 gives about 17.78.
            var camWidth = camHeight / Screen.height * Screen.width;

            // The long axis is scaled from 1.1 × the camera width (horizontal borders) or height
            // (vertical ones), so the edge reaches past the view. The thin axis is 0.3 times the
            // existing local scale.
            var extremitiesScale = isHorizontal ? camWidth / sr.bounds.size.x * 1.1f : .3f;
            var borderScale = isHorizontal ? .3f : camHeight / sr.sprite.bounds.size.y * 1.1f;
            
            sr.transform.localScale = new Vector3(extremitiesScale * sr.transform.localScale.x, borderScale * sr.transform.localScale.y, 1);
        }
    }
}
