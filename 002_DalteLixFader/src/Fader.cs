/*
 * Shows and hides a full-screen overlay through an optional animator, activating its GameObject
 * before covering and deactivating it after revealing. Each fade takes a fresh cancellation token
 * that cancels any fade still running, so the latest call wins. Cover and Reveal either jump to
 * the end state or start an unawaited fade, and return the fader for chaining.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DalteLix.Anify;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace DalteLix.Fader
{
	public class Fader : SingletonMono<Fader>
	{
		[SerializeField, SerializeReference, SubclassSelector] UniversalAnimator animation;

		/// <summary>
		/// Non-null only while a fade runs, which IsFading uses when no animator is set.
		/// </summary>
		CancellationTokenSource cts;
		Image _image;
		public Image Image {
			get {
				if (_image == null) {
					// Looked up once and cached for the alpha checks below.
					_image = GetComponentInChildren<Image>();
				}
				return _image;
			}
		}

		public bool IsFading {
			get {
				if (!gameObject.activeSelf) {
					return false;
				}
				if (animation != null) {
					return animation.IsPlaying();
				}
				return cts != null;
			}
		}

		public bool IsOpaque {
			get {
				return gameObject.activeSelf && Image.color.a >= 1;
			}
		}

		public bool IsTransparent {
			get {
				return !gameObject.activeSelf || Image.color.a <= 0;
			}
		}

		public bool IsVisible {
			get {
				if (!gameObject.activeSelf) {
					return false;
				} else {
					return Image.color.a > 0;
				}
			}
		}

		void Start()
		{
			// Starts hidden at once, with no fade.
			RevealScreen(true);
		}

		void OnDestroy()
		{
			ClearToken();
		}

		public async UniTask FadeIn()
		{
			var token = GenerateToken();
			gameObject.SetActive(true);

			if (animation != null) await animation.PlayAsync(token);
			ClearToken();
		}

		public async UniTask FadeOut()
		{
			var token = GenerateToken();
			if (animation != null) await animation.RewindAsync(token);
			ClearToken();

			// The object may be destroyed during the await, so Unity's null check guards
			// SetActive.
			if (gameObject != null) {
				gameObject.SetActive(false);
			}
		}

		public Fader CoverScreen(bool forceAtEnd = false)
		{
			if (forceAtEnd) {
				// Activated first: an inactive animator skips SetFull and starts over from its origin state.
				gameObject.SetActive(true);
				animation?.SetFull();
			}
			else {
				FadeIn().Forget();
			}
			return this;
		}

		public Fader RevealScreen(bool forceAtEnd = false)
		{
			if (forceAtEnd) {
				animation?.Reset();
				gameObject.SetActive(false);
			}
			else {
				FadeOut().Forget();
			}
			return this;
		}

		void ClearToken()
		{
			if (cts != null) {
				cts.Cancel();
				cts.Dispose();
				cts = null;
			}
		}

		CancellationToken GenerateToken()
		{
			// Cancels the previous fade's token before making a new one.
			ClearToken();
			cts = new CancellationTokenSource();
			cts.RegisterRaiseCancelOnDestroy(this);
			return cts.Token;
		}
	}
}
