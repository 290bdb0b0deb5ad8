/*
 * Fades a full-screen Image on this object between black and clear whenever a StartFade event
 * arrives through the IEventManager taken from Context in Awake. StartFade sets the starting
 * colour, shows the image and starts one of two coroutines. Each frame, the coroutine moves the
 * colour part way toward its target, then snaps to it and calls the event's callback. Fading to
 * clear hides the image at the end, while fading to black leaves it shown and opaque until the
 * next fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
    public class ScreenFader : MonoBehaviour
    {
        [FormerlySerializedAs("fadeSpeed")]
        [SerializeField]
        private float _fadeSpeed = 1.5f;
        private Action _onEnd;
        private Image _fadeImg;
        private IEventManager _eventManager;
        

        public void Awake()
        {
            Load(Context.Instance);
        }

        private void Load(Context context)
        {
            _eventManager = context.Get<IEventManager>();
            _eventManager.AddListener<StartFade>(StartFade);
            _fadeImg = GetComponent<Image>();
        }

        private void OnDestroy()
        {
            // Awake may not have run, in which case there is no manager to unregister from.
            if (_eventManager == null) return;
            _eventManager.RemoveListener<StartFade>(StartFade);
        }

        private void StartFade(StartFade data)
        {
            // A second StartFade stops the fade still running and replaces its callback, so only
            // the newest fade runs and calls it once.
            StopAllCoroutines();
            _onEnd = data.onEnd;
            if (data.fromBlack)
            {
                _fadeImg.color = Color.black;
                _fadeImg.enabled = true;
                StartCoroutine(FadeToClear());
            }
            else
            {
                _fadeImg.color = Color.clear;
                _fadeImg.enabled = true;
                StartCoroutine(FadeToBlack());
            }
        }

        private IEnumerator FadeToClear()
        {
            // The first step waits a frame, so the colour set in StartFade is drawn before it
            // starts changing.
            yield return null;

            while (true)
            {
                // Each frame covers a fraction of the remaining distance, so the fade slows as it
                // nears clear; for example, at speed 1.5 and a 0.02 s frame, t is 0.03 and alpha
                // goes from 1 to 0.97.
                _fadeImg.color = Color.Lerp(_fadeImg.color, Color.clear, _fadeSpeed * Time.deltaTime);
                // This approach never reaches zero exactly, so the 0.05 cutoff ends it and the
                // next line snaps the colour to fully clear.
                if (_fadeImg.color.a <= 0.05f)
                {
                    _fadeImg.color = Color.clear;
                    _fadeImg.enabled = false;
                    _onEnd?.Invoke();
                    yield break;
                }
                yield return null;
            }
        }

        private IEnumerator FadeToBlack()
        {
            yield return null;

            while (true)
            {
                _fadeImg.color = Color.Lerp(_fadeImg.color, Color.black, _fadeSpeed * Time.deltaTime);
                if (_fadeImg.color.a >= 0.95f)
                {
                    _fadeImg.color = Color.black;
                    _onEnd?.Invoke();
                    yield break;
                }
                yield return null;
            }
        }
    }
}
