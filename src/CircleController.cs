/*
 * Drives one dot's visuals: its count text, its fill colour, and a translucent ring child whose
 * colour follows the fill at alpha 62. SetColor sets both colours. AnimShootCircle expands and
 * fades the ring, then its completion callback restores the ring's scale and colour. ResetCircle
 * does that same restore at once.
 */
namespace net.priririx.dotdouble {
    using DG.Tweening;
    using UnityEngine;
    using System;
    using UnityEngine.UI;

    public class CircleController : MonoBehaviour {

        public DotType Type;

        public SpriteRenderer CircleRend;
        [SerializeField]
        private SpriteRenderer circleChildrenRend;
        public Text CircleText;

        public Transform Border;

        private Transform _transform;

        /// <summary>
        /// Caches the Transform on first access so later reads skip GetComponent.
        /// </summary>
        public Transform tr {
            get {
                if (_transform == null) {
                    _transform = GetComponent<Transform>();
                }
                return _transform;
            }
        }

        public void SetDotsText(int dots) {
            CircleText.text = dots.ToString();
        }

        public void SetColor(Color32 color) {
            CircleRend.color = color;
            Color32 ringColor = color;
            // Out of 255, an alpha of 62 leaves the ring about a quarter opaque (62/255 ≈ 0.24).
            ringColor.a = 62;
            circleChildrenRend.color = ringColor;
        }

        public void AnimShootCircle() {
            Color32 fadedColor = circleChildrenRend.color;
            fadedColor.a = 0;
            Sequence seq = DOTween.Sequence();
            // The ring grows to 1.3× over 0.3s, and the fade starts at 0.25s and lasts 0.1s, so
            // the sequence ends at 0.35s.
            seq.Insert(0f, circleChildrenRend.transform.DOScale(1.3f, 0.3f));
            seq.Insert(0.25f, circleChildrenRend.DOColor(fadedColor, 0.1f));
            seq.SetEase(Ease.Linear);
            seq.OnComplete(delegate () {

                circleChildrenRend.transform.localScale = Vector3.one;
                // Restored from the main circle's colour because fadedColor has alpha 0.
                Color32 ringColor = CircleRend.color;
                ringColor.a = 62;
                circleChildrenRend.color = ringColor;
            });
        }

        /// <summary>
        /// The ring colour is rebuilt from CircleRend's current colour, so it matches whatever
        /// SetColor last applied.
        /// </summary>
        public void ResetCircle() {
            circleChildrenRend.transform.localScale = Vector3.one;
            Color32 ringColor = CircleRend.color;
            ringColor.a = 62;
            circleChildrenRend.color = ringColor;
        }
    }
}
