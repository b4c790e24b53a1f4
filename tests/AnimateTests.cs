/*
 * Steps the alpha, move and scale UI animations with Engine.Step and compares the sprite alpha,
 * local position or local scale with the curve's value at the elapsed time. Ramp is the linear
 * curve from (0, 0) to (1, 1), so its value at t seconds is t.
 */
using UnityEngine;
using Xunit;

// A4: UI animations driven by the frame driver.
public class AnimateTests : EngineTest
{
	static AnimationCurve Ramp() { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }

	[Fact]
	public void AlphaFadesAlongTheCurveAndStopsOnce()
	{
		var go = new GameObject("fade");
		go.SetActive(false);
		UISprite sprite = go.AddComponent<UISprite>();
		AutoAlpaAnimte fade = go.AddComponent<AutoAlpaAnimte>();
		fade.curveAlpha = Ramp();
		fade.AnimationTIme = 1f;
		fade.m_playMode = AutoAlpaAnimte.PlayMode.Once;
		fade.isAuto = true;
		go.SetActive(true); // OnEnable plays
		Assert.True(fade.IsPlaying);
		Engine.Step(0.1f); // the full delay counter lets the fade start
		Engine.Step(0.5f);
		// Both steps count toward the curve: 0.1 + 0.5 = 0.6 s on the ramp gives alpha 0.6.
		Assert.Equal(0.6f, sprite.alpha, 3);
		Engine.Step(0.5f);
		// At 1.1 s, past the 1 s length, Once holds the end value 1 and stops.
		Assert.Equal(1f, sprite.alpha, 3);
		Assert.False(fade.IsPlaying);
	}

	[Fact]
	public void AlphaWaitsForItsDelayAndHidesOnStop()
	{
		var go = new GameObject("fade");
		UISprite sprite = go.AddComponent<UISprite>();
		AutoAlpaAnimte fade = go.AddComponent<AutoAlpaAnimte>();
		fade.curveAlpha = Ramp();
		fade.AnimationTIme = 1f;
		fade.DelayTime = 0.5f;
		fade.isNoDelay = false;
		fade.isHide = true;
		fade.Play();
		Engine.Step(0.5f);
		// The 0.5 s delay is used up first, so the next 0.25 s reads the ramp at 0.25.
		Assert.Equal(0f, sprite.alpha);
		Engine.Step(0.25f);
		Assert.Equal(0.25f, sprite.alpha, 3);
		fade.Stop();
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void MoveOffsetsFromTheOriginalPositionAndLoops()
	{
		AutoMoveAnimate move = Make<AutoMoveAnimate>();
		move.curveX = Ramp();
		move.curveXLength = 1f;
		move.originalPosition = new Vector3(10f, 0f, 0f);
		move.m_playMode = AutoMoveAnimate.PlayMode.Loop;
		move.Play();
		Engine.Step(0.5f); // Start takes the base, Update moves
		// The asserts put the offset at six times the curve value: 0.5 s gives 3, so x = 10 + 3.
		Assert.Equal(13f, move.transform.localPosition.x, 3);
		Engine.Step(0.7f); // 1.2 s wraps to 0.2
		Assert.Equal(11.2f, move.transform.localPosition.x, 3);
		move.Stop();
		Assert.Equal(10f, move.transform.localPosition.x, 3);
	}

	[Fact]
	public void MovePauseHoldsAndOnceStops()
	{
		AutoMoveAnimate move = Make<AutoMoveAnimate>();
		move.curveX = Ramp();
		move.curveXLength = 1f;
		move.m_playMode = AutoMoveAnimate.PlayMode.Once;
		move.isDisappear = true;
		Engine.Step(0.1f);
		Assert.False(move.gameObject.activeSelf); // Once with isDisappear hides until played
		move.Play();
		Engine.Step(0.25f);
		move.Pause(true);
		Engine.Step(0.25f);
		// Only the 0.25 s before the pause counts: 0.25 × 6 = 1.5.
		Assert.Equal(1.5f, move.transform.localPosition.x, 3);
		move.Pause(false);
		Engine.Step(1f);
		Assert.False(move.IsPlaying);
		Assert.False(move.gameObject.activeSelf);
	}

	[Fact]
	public void ScaleAutoPlaysAtStartAndSameScaleUsesCurveX()
	{
		AutoScaleAnimator scale = Make<AutoScaleAnimator>();
		scale.curveX = AnimationCurve.Linear(0f, 1f, 1f, 3f);
		scale.isScaleSame = true;
		scale.originalScale = new Vector3(1f, 2f, 0f);
		Engine.Step(0.5f);
		// curveX at 0.5 s is 2, and isScaleSame applies it to x and y alike: 1 × 2 = 2 and 2 × 2 =
		// 4.
		Assert.Equal(new Vector3(2f, 4f, 0.0002f), scale.transform.localScale);
		Engine.Step(0.6f); // past the duration: Auto restarts, the scale holds
		Assert.True(scale.IsPlaying);
	}

	[Fact]
	public void ScaleOnceResetsToTheDefaultScale()
	{
		AutoScaleAnimator scale = Make<AutoScaleAnimator>();
		scale.curveX = scale.curveY = scale.curveZ = Ramp();
		scale.originalScale = Vector3.one;
		scale.m_playMode = AutoScaleAnimator.PlayMode.Once;
		Engine.Step(0.1f);
		Assert.False(scale.IsPlaying);
		scale.Play();
		Engine.Step(0.5f);
		Assert.Equal(0.5f, scale.transform.localScale.y, 3);
		Engine.Step(0.6f);
		Assert.False(scale.IsPlaying);
		// Past the 1 s curve, Once stops and the scale is back at (1, 1, 1).
		Assert.Equal(Vector3.one, scale.transform.localScale);
	}
}
