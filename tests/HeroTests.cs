/*
 * Builds stage 1 in memory without the lobby, with a hero carrying two runes, and checks its
 * movement and skills frame by frame. Field creates the managers and loads objects and effects
 * through a coroutine that runs until it signals. It then summons the hero, touch-steered or on
 * auto, and starts the play state. The tests inject touches or spawn enemies a set distance ahead,
 * then compare x positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// C6: the hero steered by touch, on auto, and the skills of its runes.
public class HeroTests : EngineTest
{
	/// <summary>
	/// The object is built inactive so that set can fill the component's fields before activation
	/// runs its start-up code.
	/// </summary>
	static void Scene<T>(System.Action<T> set) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		set(go.AddComponent<T>());
		go.SetActive(true);
	}

	/// <summary>Stage 1 loaded as StageManager loads it, the hero out, the round at play.</summary>
	static HeroObject Field(bool control, int rune2 = 8002)
	{
		GameConfig.Instance.Init();
		User.myInfo = new User.UserInfo(JSONObject.Parse("{\"id\":1,\"heroSlot\":{\"id\":401,\"heroId\":5001,\"level\":3,\"equipRune\":[{\"id\":301,\"runeId\":8001},{\"id\":302,\"runeId\":" + rune2 + "}]}}"));
		Stage.SelectStage(StageTable.stageDataList[1]);
		StageManager stage = Make<StageManager>();
		ObjectManager om = Make<ObjectManager>();
		Make<EffectObjectPool>();
		Scene<CameraManObject>(c => c.ingameCamera = Make<tk2dCamera>());
		Scene<IngameUIManager>(u => { u.uiCamera = Make<Camera>(); u.heroHPGauge = Make<UISlider>(); });
		bool loaded = false;
		// Loading is a coroutine, so frames run until its last step sets the flag.
		om.StartCoroutine(Load(om, () => loaded = true));
		Assert.True(Engine.RunUntil(() => loaded));
		HeroObject hero = (HeroObject)om.SummonPlayerHero(control);
		CameraManObject.Instance.InitCameraman(Stage.selectStageData);
		stage.StartStageManager();
		stage.ChangeStageState(StageManager.StageState.Play);
		Engine.Run(0.6f); // appears
		return hero;
	}

	static System.Collections.IEnumerator Load(ObjectManager om, System.Action end)
	{
		// Objects load first and the effect pool after, each awaited in turn.
		yield return om.StartCoroutine(om.Init(Stage.selectStageData));
		yield return om.StartCoroutine(EffectObjectPool.Instance.Init());
		end();
	}

	static float X(TObject o) { return o.cachedTransform.position.x; }

	static UnitObject Foe(HeroObject hero, int id, float ahead)
	{
		// The enemy spawns on the enemy base camp's side at the hero's x plus ahead.
		return ObjectManager.Instance.RespawnUnit(ObjectManager.Instance.enemyBaseCamp, new Unit(id), X(hero) + ahead);
	}

	[Fact]
	public void SteeredHeroWalksWhereTouchedAndHolds()
	{
		HeroObject hero = Field(true);
		float x = X(hero);
		Engine.Run(0.5f);
		Assert.Equal(x, X(hero)); // no finger: it stands

		Input.Touch(1000, 400); // right of the screen
		Engine.Run(1f);
		Assert.True(X(hero) > x + 1f);
		x = X(hero);
		Input.Touch(100, 400); // left
		Engine.Run(0.5f);
		Assert.True(X(hero) < x - 0.5f);
		x = X(hero);
		Input.Touch(568, 400); // middle: stop
		Engine.Run(0.5f);
		Assert.Equal(x, X(hero));

		Input.Touch(1000, 400);
		Engine.Run(0.3f);
		Input.Release(); // the finger lifted: it stands again
		Engine.Run(0.1f);
		x = X(hero);
		Engine.Run(0.5f);
		Assert.Equal(x, X(hero));
	}

	[Fact]
	public void AutoHeroAdvancesAndAttacksByItself()
	{
		HeroObject hero = Field(false);
		float x = X(hero);
		Engine.Run(1f);
		Assert.True(X(hero) > x + 1f);

		UnitObject foe = Foe(hero, 1002, 2.5f);
		Engine.Run(1.5f);
		Assert.True(foe.objectData.currentHitPoint < foe.objectData.currentMaxHitPoint);
	}

	[Fact]
	public void AutoHeroInDangerFallsBack()
	{
		HeroObject hero = Field(false);
		Engine.Run(1f);
		Foe(hero, 1004, 2.5f); // can reach the hero
		// A fifth of full health, with an enemy in reach, is the danger case that should send the
		// auto hero backwards.
		hero.unitObjData.SetCurrentHitPoint(hero.objectData.currentMaxHitPoint / 5);
		float x = X(hero);
		Engine.Run(1f);
		Assert.True(X(hero) < x - 0.5f);
	}

	[Fact]
	public void GuardRuneSummonsItsUnit()
	{
		Field(true, 8003);
		// equipRune[1] is the second rune, which is 8003 from Field's argument here.
		UIMessageManager.SendUIMessage(UIMessageID.OnClickSkillButton, User.myInfo.heroSlot.equipRune[1]);
		Assert.Contains(ObjectManager.Instance.activePlayerUnitList, u => u.unitItem.unitID == 4002);
	}
}
