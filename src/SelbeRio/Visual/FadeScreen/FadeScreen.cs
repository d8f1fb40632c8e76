using System;
using System.Collections;
using UnityEngine;

namespace SelbeRio.Visual.FadeScreen
{
    /// <summary>
    /// A black sprite over the whole view that fades in and out, telling when it fully covers the
    /// view and when it is gone again.
    /// </summary>
    public class FadeScreen : MonoBehaviour
    {
        public event Action<FadeScreen, FadeState> FadeEvent;

        private SpriteRenderer _sprite;

        public static FadeScreen CreateFadeScreen(FadeState state, string sortingLayer)
        {
            Camera view = Camera.main;
            GameObject go = new GameObject("FadeScreen");
            go.transform.position = new Vector3(view.transform.position.x, view.transform.position.y, 0);
            float height = 2 * view.orthographicSize;
            go.transform.localScale = new Vector3(height * Screen.width / Screen.height, height, 1);

            FadeScreen fade = go.AddComponent<FadeScreen>();
            fade._sprite = go.AddComponent<SpriteRenderer>();
            fade._sprite.sortingLayerName = sortingLayer;
            fade.SetAlpha(state == FadeState.INVISIBLE ? 0 : 1);
            return fade;
        }

        /// <summary>
        /// Fades in over fadeTime, raises VISIBLE, holds holdTime, fades out, raises INVISIBLE.
        /// </summary>
        public void FadeInOut(float fadeTime, float holdTime)
        {
            StartCoroutine(FadeInOutRoutine(fadeTime, holdTime));
        }

        private IEnumerator FadeInOutRoutine(float fadeTime, float holdTime)
        {
            for (float t = 0; t < fadeTime; t += Time.deltaTime)
            {
                SetAlpha(t / fadeTime);
                yield return null;
            }
            SetAlpha(1);
            FadeEvent?.Invoke(this, FadeState.VISIBLE);

            yield return new WaitForSeconds(holdTime);

            for (float t = 0; t < fadeTime; t += Time.deltaTime)
            {
                SetAlpha(1 - t / fadeTime);
                yield return null;
            }
            SetAlpha(0);
            FadeEvent?.Invoke(this, FadeState.INVISIBLE);
        }

        private void SetAlpha(float alpha)
        {
            _sprite.color = new Color(0, 0, 0, alpha);
        }
    }
}
