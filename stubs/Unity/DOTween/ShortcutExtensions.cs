// Stand-in for DOTween's shortcut extensions (DOTween by Demigiant): the DO* tweens of transforms, UI, sprites and audio.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Add<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            return DOTween.Add(new TweenerCore<T>(target, getter, setter, end, duration, lerp));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, DOTween.Lerp3(false));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.position, v => target.position = v, endValue, duration, DOTween.Lerp3(snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, DOTween.Lerp3(snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, DOTween.LerpF(snapping));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, DOTween.Lerp2(snapping));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.anchoredPosition.x, x =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = x;
                target.anchoredPosition = p;
            }, endValue, duration, DOTween.LerpF(snapping));
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.anchoredPosition.y, y =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = y;
                target.anchoredPosition = p;
            }, endValue, duration, DOTween.LerpF(snapping));
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, DOTween.Lerp3(snapping));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Add(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, DOTween.Lerp2(snapping));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return Add(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Add(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Add(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp(endValue, 0f, 1f), duration, DOTween.LerpF(false));
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Add(target, () => target.volume, v => target.volume = v, Mathf.Clamp(endValue, 0f, 1f), duration, DOTween.LerpF(false));
        }
    }
}
