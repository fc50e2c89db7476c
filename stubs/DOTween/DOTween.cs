// Stand-in for DOTween: DOKill, and DOScale easing (out-quad) in scaled time, ticked by a hidden [DOTween] object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        class Tween
        {
            public Transform target;
            public Vector3 from, to;
            public float duration, elapsed;
        }

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    tween.elapsed += Time.deltaTime;
                    float t = Mathf.Clamp(tween.elapsed / tween.duration, 0, 1);
                    tween.target.localScale = tween.from + (tween.to - tween.from) * (t * (2 - t));
                    if (t >= 1) tweens.Remove(tween);
                }
            }
        }

        static readonly List<Tween> tweens = new List<Tween>();
        static Runner runner;

        /// <summary>
        /// Here it returns nothing and takes no complete flag; DOTween's DOKill returns the number
        /// of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target) => tweens.RemoveAll(tween => tween.target == target);

        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            if (!runner)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]", typeof(Runner)).GetComponent<Runner>();
            }
            tweens.Add(new Tween { target = target, from = target.localScale, to = endValue, duration = duration });
        }
    }
}
