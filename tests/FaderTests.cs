using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class FaderTests : Player
	{
		[Fact]
		public void FadesFollowTheAnimatedImage()
		{
			EngineLoop.Load(() => Example.Rigs.Fader(0.5f));
			var fader = SingletonMono<Fader>.instance;
			EngineLoop.Frame();
			// Start reveals at once
			Assert.False(fader.gameObject.activeSelf);
			Assert.False(fader.IsVisible);
			Assert.True(fader.IsTransparent);

			fader.CoverScreen(true);
			Assert.True(fader.IsOpaque);

			fader.RevealScreen(true);
			Assert.False(fader.IsVisible);

			// animated cover: visible while the alpha climbs, opaque once it's done
			fader.CoverScreen();
			EngineLoop.RunSeconds(0.25f);
			Assert.True(fader.IsVisible);
			Assert.False(fader.IsOpaque);
			Assert.True(fader.IsFading);
			EngineLoop.RunSeconds(0.5f);
			Assert.True(fader.IsOpaque);
			Assert.False(fader.IsFading);

			// a reveal cut short by a new cover: the reveal never switches the fader off
			fader.RevealScreen();
			EngineLoop.RunSeconds(0.2f);
			Assert.False(fader.IsOpaque);
			fader.CoverScreen();
			EngineLoop.RunSeconds(1f);
			Assert.True(fader.gameObject.activeSelf);
			Assert.True(fader.IsOpaque);

			fader.RevealScreen();
			EngineLoop.RunSeconds(1f);
			Assert.False(fader.gameObject.activeSelf);
			Assert.False(fader.IsVisible);
		}

		[Fact]
		public void ForcedCoverWakesItsOwnAnimatorAndNoAnimatorStillHidesAndShows()
		{
			Fader own = null, bare = null;
			EngineLoop.Load(() => {
				// the animator on the fader's own object: switched off with it after Start
				var go = new GameObject("Fader", typeof(RectTransform), typeof(Image));
				var animator = go.AddComponent<Animator>();
				animator.runtimeAnimatorController = Example.Rigs.Toggle("visible", "hidden", "shown", Example.Rigs.AlphaClip("", 0f), Example.Rigs.AlphaClip("", 1f), 0.5f);
				own = go.AddComponent<Fader>();
				EngineLoop.Set(own, "animation", Example.Rigs.AnimatorAdapter(animator, "visible", "hidden", "shown"));
				bare = new GameObject("Bare", typeof(RectTransform), typeof(Image)).AddComponent<Fader>();
			});
			EngineLoop.Frame();
			Assert.False(own.gameObject.activeSelf);
			own.CoverScreen(true);
			Assert.True(own.IsOpaque);

			// no animator: Start hides it, a cover shows it and a reveal hides it again
			Assert.False(bare.gameObject.activeSelf);
			bare.CoverScreen();
			Assert.True(bare.gameObject.activeSelf);
			bare.RevealScreen();
			EngineLoop.Frame();
			Assert.False(bare.gameObject.activeSelf);
		}
	}
}
