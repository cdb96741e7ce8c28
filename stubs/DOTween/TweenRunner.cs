// Plain stand-in for the DOTween tween library (DG.Tweening), not the real library: the hidden
// component that advances all live tweens by Time.deltaTime each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class TweenRunner : MonoBehaviour
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static TweenRunner _instance;

        internal static void Add(Tween tween)
        {
            // Made on the first tween, and again if the old one was destroyed.
            if (_instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }
            _tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        private void Update()
        {
            // A copy, so callbacks may kill or start tweens; new ones begin next frame.
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Update(Time.deltaTime);
                }
            }
        }
    }
}
