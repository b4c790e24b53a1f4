/*
 * Runs the battlefield of one stage. It builds both base camps and the towers, creates hidden unit
 * and item objects into pools ahead of time, and then hands units out and takes them back as they
 * enter and leave play. Init or PVPInit must run first, because nearly every other method reads
 * the base camps, the tower array or the pools they fill. A respawned unit moves from m_unitPool
 * into the player or enemy active list, and DeactiveUnit moves it back. UpdateFirstUnit sorts
 * those lists so that index 0 is each side's front-most live unit, and targeting and area searches
 * build on that order. Item effects draw hidden objects from m_itemPool, auras add or remove named
 * statuses on one camp's active units, and tower ownership decides capture wins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Lorneren;


/// <summary>
/// Scene-wide singleton reached through Instance. Awake registers it and OnDestroy clears it, so
/// Instance is null before the first Awake and after any destroy.
/// </summary>
public class ObjectManager : MonoBehaviour
{
    private static ObjectManager s_instance;

    
    // player
    public UnitObject m_firstPlayerUnit;

    /// <summary>
    /// Created by Init or PVPInit at stageData.startXPos + 2.5. SetActiveBuilding,
    /// SetStartBuilding, SetPause, StartBaseCamp and ResetObjectManager use it without a null
    /// check, so none of them may run before an init.
    /// </summary>
    private BaseCampObject m_playerBaseCamp;

    private UnitObject m_npcUnit;

    // enemy
    public UnitObject m_firstEnemyUnit;

    /// <summary>
    /// Created by Init or PVPInit at stageData.endXPos - 2.5. It is the mirror of the player camp
    /// at the far end of the lane.
    /// </summary>
    private BaseCampObject m_enemyBaseCamp;

    /// <summary>
    /// Filled left to right in increasing x by Init and PVPInit. GetTargetIncludingTower relies on
    /// that order: it scans forwards for the player side and backwards for the enemy side.
    /// </summary>
    private TowerObject[] m_towerObjects;

    private Dictionary<int, UnitObject> m_cachedUnit = new Dictionary<int, UnitObject>();

    /// <summary>
    /// Idle, hidden units keyed by objectID. ActiveUnit removes a unit from its list when the unit
    /// enters play, and DeactiveUnit or ResetObjectManager put it back through _AddUnitPool, which
    /// hides it and refuses duplicates.
    /// </summary>
    private Dictionary<int, List<UnitObject>> m_unitPool = new Dictionary<int, List<UnitObject>>();

    /// <summary>
    /// Item objects keyed by item type id. Unlike units, items stay in their list while shown. The
    /// fire ball and nuclear code tell free objects by isShow, and the wind storm code by comparing
    /// against playerWindStorm and enemyWindStorm.
    /// </summary>
    private Dictionary<int, List<ItemObject>> m_itemPool = new Dictionary<int, List<ItemObject>>();


    /// <summary>
    /// Assigned by SummonPlayerHero when the respawned hero slot is a HeroObject.
    /// </summary>
    public HeroObject playerHero;

    /// <summary>
    /// Assigned only by SummonEnemyHero, which needs the opponent that PVPInit stores in m_enemy.
    /// </summary>
    public HeroObject emenyHero;
    /// <summary>
    /// Units whose unitData.unitType is Special. ActiveUnit adds them here as well as to their camp
    /// list, and ReTargetFlagMan walks this list.
    /// </summary>
    private List<UnitObject> m_activeFlagUnitList = new List<UnitObject>();

    /// <summary>
    /// Active player-camp units. UpdateFirstUnit reorders this list in place, so the order can
    /// change whenever a first unit is refreshed.
    /// </summary>
    private List<UnitObject> m_activePlayerUnitList = new List<UnitObject>();

    /// <summary>
    /// Active enemy-camp units. These are sorted by UpdateFirstUnit with the leftmost live unit
    /// first.
    /// </summary>
    private List<UnitObject> m_activeEnemyUnitList = new List<UnitObject>();

    public AnimationCurve unitKnockbackJumpCurve = new AnimationCurve();

    public List<BulletGuidLineInfo> bulletGuideLines = new List<BulletGuidLineInfo>();


    /// <summary>
    /// Set in Init and PVPInit to one unit inside the stage's start and end x. For example,
    /// startXPos 0 and endXPos 60 give limits of 1 and 59.
    /// </summary>
    public float limitMinXPos;
    public float limitMaxXPos;

    /// <summary>
    /// The storm aimed at the Enemy camp is held in playerWindStorm, and the storm aimed at the
    /// Player camp is held in enemyWindStorm. The DelayShowWindStorm coroutines and HideWindStorm
    /// both keep to this crossed pairing.
    /// </summary>
    public WindStormObject playerWindStorm;
    public WindStormObject enemyWindStorm;

    /// <summary>
    /// One summon particle shared by SummonSkill, SummonPlayerHero, SummonEnemyHero and
    /// AppearFriend. Each of them moves it to its own spot and plays it again.
    /// </summary>
    private ParticleSystem m_chaSummon;

    /// <summary>
    /// Status templates for the aura and blizzard effects. The key string passed to ApplyStatus in
    /// each Show method must match the key that the matching Hide method gives to RemoveStatus.
    /// </summary>
    public EKSkillDataWrapper.AttributeWrapper attackAura = new EKSkillDataWrapper.AttributeWrapper(new EKSkillData.Attribute("buff_Atkup", 100, 100, 5, EKApplyType.None, EKTargetGroup.Enemy, EKTargetType.Foward, 1.0f, 1.0f, EffectType.None, SoundManager.characterSoundName.none), 0, 0f);

    public EKSkillDataWrapper.AttributeWrapper defenseAura = new EKSkillDataWrapper.AttributeWrapper(new EKSkillData.Attribute("buff_Reducedamage", 100, 80, 5, EKApplyType.None, EKTargetGroup.Enemy, EKTargetType.Foward, 1.0f, 1.0f, EffectType.None, SoundManager.characterSoundName.none), 0, 0f);

    public EKSkillDataWrapper.AttributeWrapper blizzard = new EKSkillDataWrapper.AttributeWrapper(new EKSkillData.Attribute("debuff_Cold", 100, 1, 5, EKApplyType.None, EKTargetGroup.Enemy, EKTargetType.Foward, 1.0f, 1.0f, EffectType.None, SoundManager.characterSoundName.none), 0, 0f);
 
    public static ObjectManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    public List<UnitObject> activeFlagUnitList
    {
        get
        {
            return m_activeFlagUnitList;
        }
    }

    public List<UnitObject> activePlayerUnitList
    {
        get
        {
            return m_activePlayerUnitList;
        }
    }

    public List<UnitObject> activeEnemyUnitList
    {
        get
        {
            return m_activeEnemyUnitList;
        }
    }

    public UnitObject firstPlayerUnit
    {
        get
        {
            return m_firstPlayerUnit;
        }
    }

    public BaseCampObject playerBaseCamp
    {
        get
        {
            return m_playerBaseCamp;
        }
    }

    public UnitObject npcUnit
    {
        get
        {
            return m_npcUnit;
        }
        set
        {
            m_npcUnit = value;
        }
    }

    public UnitObject firstEnemyUnit
    {
        get
        {
            return m_firstEnemyUnit;
        }
    }

    public BaseCampObject enemyBaseCamp
    {
        get
        {
            return m_enemyBaseCamp;
        }
    }

    public TowerObject[] towerObjects
    {
        get
        {
            return m_towerObjects;
        }
    }

    /// <summary>
    /// Grouping containers created in Awake. They have private setters, so only this class assigns
    /// them.
    /// </summary>
    public Transform weapons { get; private set; }
    public Transform shadow { get; private set; }


    /// <summary>
    /// Raised at the end of each RespawnUnit overload. The overload taking a unit id raises it even
    /// when no unit was found, so subscribers can receive null.
    /// </summary>
    public event System.Action<UnitObject> OnRespawnUnit;

    private void Awake()
    {
        // A second ObjectManager's Awake overwrites this reference, and OnDestroy on any instance
        // sets it to null.
        s_instance = this;
        

        // The child objects 0_Weapons and 1_Shadow get an identity local transform, so they sit
        // exactly on the manager's origin with unit scale.
        if (weapons == null)
        {
            weapons = new GameObject("0_Weapons").transform;
            weapons.transform.parent = transform;
            weapons.transform.localPosition = Vector3.zero;
            weapons.transform.localRotation = Quaternion.identity;
            weapons.transform.localScale = Vector3.one;
        }
        if (shadow == null)
        {
            shadow = new GameObject("1_Shadow").transform;
            shadow.transform.parent = transform;
            shadow.transform.localPosition = Vector3.zero;
            shadow.transform.localRotation = Quaternion.identity;
            shadow.transform.localScale = Vector3.one;
        }
        
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    #region 초기설정
    /// <summary>
    /// Coroutine that builds a regular stage. The order of steps is: clear the pools, create item
    /// objects, create both camps and the towers, pre-create player, hero, rune-summon, capture,
    /// NPC, helper and summon units, then pre-create the stage's enemy units, semi bosses and
    /// bosses. It yields one frame between groups. It must finish before StartBaseCamp or any
    /// respawn runs, because those need the camps, towers and pools made here.
    /// </summary>
    public IEnumerator Init(StageData stageData)
    {
        // Emptying the pools first means the pool-count subtraction in _CreateUnitObject starts
        // from zero for this stage.
        Clear();

        // Each filled equipment item slot creates its pooled item objects. _CreateActiveObjects
        // decides the count from the item type.
        for (int i = 0; i < User.myInfo.equipSlot.itemSlots.Length; ++i)
        {
            if (User.myInfo.equipSlot.itemSlots[i] != null)
            {
                _CreateActiveObjects(User.myInfo.equipSlot.itemSlots[i]);
            }
        }

        // The same respawn infos go to the player base camp and, further down, set which player
        // units get 20 pooled copies each.
        RespawnInfo[] playerUnitRespawnInfos = User.GetRespawnInfos();

        m_playerBaseCamp = BaseCampObject.CreateBaseCampObject(User.myInfo.GetBaseCampObjectData(), playerUnitRespawnInfos, TObject.CampType.Player);
        m_playerBaseCamp.SetPosition(new Vector3(stageData.startXPos + 2.5f, 2.5f, 139));
        // The limits are one unit inside the stage edges, while the camps stand 2.5 inside them.
        // With startXPos 0 and endXPos 60, the camps sit at 2.5 and 57.5 and the limits are 1 and
        // 59.
        limitMinXPos = stageData.startXPos + 1;
        limitMaxXPos = stageData.endXPos - 1;



        // The enemy camp's data is built here from the stage's commandCenterHP and fixed remaining
        // values, instead of from user data as for the player camp.
        BaseCampObjectData enemyBaseCampData = new BaseCampObjectData();
        enemyBaseCampData.SetBaseData(stageData.commandCenterHP, 10, 10, 1, 1, 5000, 10f, 10, 10f);

        m_enemyBaseCamp = BaseCampObject.CreateBaseCampObject(enemyBaseCampData, null, TObject.CampType.Enemy);
        m_enemyBaseCamp.SetPosition(new Vector3(stageData.endXPos - 2.5f, 2.5f, 139));

        // Only the enemy camp gets an AutoRespawnControler, fed with this stage's data. No respawn
        // controller is added to the player camp in this method.
        AutoRespawnControler enemyAI = m_enemyBaseCamp.gameObject.AddComponent<AutoRespawnControler>();
        enemyAI.SetStageData(stageData);

        // The towers are spaced evenly between the stage edges. With startXPos 0, endXPos 100 and
        // towerCnt 3, the spacing is 100 / 4 = 25, so the towers stand at 25, 50 and 75.
        m_towerObjects = new TowerObject[stageData.towerCnt];
        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i] = TowerObject.CreateTowerObject();
            m_towerObjects[i].Respawn(new Vector3(stageData.startXPos + (stageData.endXPos - stageData.startXPos) / (m_towerObjects.Length + 1) * (i + 1), 3, 140));
        }

        // Buildings are shown but left unstarted. StartBaseCamp switches start on later. Both
        // calls index m_towerObjects, so the towers must already exist.
        SetStartBuilding(false);
        SetActiveBuilding(true);
        

        // Up to 20 copies are made per respawn info. Because _CreateUnitObject subtracts what the
        // pool already holds, a second info with the same objectID creates 20 - 20 = 0 more.
        for (int i = 0; i < playerUnitRespawnInfos.Length; ++i)
        {
            if (playerUnitRespawnInfos[i] != null)
            {
                _CreateUnitObject(playerUnitRespawnInfos[i].unitItem.objectID, playerUnitRespawnInfos[i].unitItem, 20);
            }
        }
        
        if (User.myInfo.heroSlot != null)
        {
            _CreateUnitObject(User.myInfo.heroSlot.objectID, User.myInfo.heroSlot, 1);
        }

        // Returning 0 from a Unity coroutine resumes it on the next frame. This spreads the object
        // creation over several frames.
        yield return 0;

        // Every Summon attribute of every equipped hero rune adds one pooled unit per summon id.
        // The ids depend on the rune's reinforcement, and the units are built at the player's
        // level.
        if (User.myInfo.heroSlot != null)
        {
            for (int i = 0; i < User.myInfo.heroSlot.equipRune.Length; ++i)
            {
                if (User.myInfo.heroSlot.equipRune[i] != null)
                {
                    for (int j = 0; j < User.myInfo.heroSlot.equipRune[i].runeData.GetSkills().attributes.Count; ++j)
                    {
                        EKSkillData.Attribute attribute = User.myInfo.heroSlot.equipRune[i].runeData.GetSkills().attributes[j];
                        if (attribute.actionType == EKActionType.Summon)
                        {
                            List<int> summonId = attribute.GetSummonId(User.myInfo.heroSlot.equipRune[i].reinforcement);
                            for (int k = 0; k < summonId.Count; ++k )
                            {
                                _CreateUnitObject(summonId[k], new Unit(-1, summonId[k], User.myInfo.level,0,0), 1);
                            }
                        }
                    }
                }
            }
        }

        // 기본설정상황
        playerBaseCamp.SetFlagManNpcInfo(-1, 1, 0);
        playerBaseCamp.SetEndureInfo(false, 0);

        // The defaults set just above stay in place unless the victory condition overrides them.
        // Capture replaces the flag-man info and Endure replaces the endure info.
        switch (stageData.vConditionType)
        {
            case StageData.VConditionType.Capture:
                // vConditionValue packs three fields as id * 10000 + level * 100 + time. For
                // example, 1230512 gives id 123, level 5 and time 12.
                int captureUnitId = Mathf.FloorToInt(stageData.vConditionValue / 10000f);
                int captureUnitLv = Mathf.FloorToInt(stageData.vConditionValue / 100f) % 100;
                int captureUnitTime = Mathf.FloorToInt(stageData.vConditionValue) % 100;
                // An id missing from UnitTable skips both the pool and the flag-man info, so the
                // -1 default stays.
                if (UnitTable.GetUnitData(captureUnitId) != null)
                {
                    _CreateUnitObject(captureUnitId, new Unit(-1, captureUnitId, captureUnitLv, 0, 0), 3);

                    playerBaseCamp.SetFlagManNpcInfo(captureUnitId, captureUnitLv, captureUnitTime);
                }
                break;
            case StageData.VConditionType.Endure:
                //endure
                playerBaseCamp.SetEndureInfo(true, stageData.vConditionValue);
                break;
        }

        // The NPC is only prepared when the stage names one, the stage id is not in
        // gmSuccessStageIds, and a Util.Rand(0, 99) roll falls below appearNpcUnitRatio. In every
        // other case the else branch stores an empty NPC info.
        if (stageData.appearNpcUnit > 0 && !User.myInfo.stage.gmSuccessStageIds.Contains(stageData.stageID) && Util.Rand(0, 99) < stageData.appearNpcUnitRatio)  // 1번만 나오도록 체크
        {
            int npcUnitId = stageData.appearNpcUnit;
            int npcUnitLv = stageData.appearNpcUnitLv;
            int npcUnitTime = stageData.appearNpcUnitTime;
            if (UnitTable.GetUnitData(npcUnitId) != null)
            {
                _CreateUnitObject(npcUnitId, new Unit(-1, npcUnitId, npcUnitLv,0,0), 1);

                // The NPC's HP comes from the stage data and is handed to the camp together with
                // its id, level and time.
                playerBaseCamp.SetNpcInfo(npcUnitId, npcUnitLv, stageData.appearNpcUnitHP, npcUnitTime);
            }
        }
        else
        {
            playerBaseCamp.SetNpcInfo(-1, -1, 0, 0);
        }
 
        // Each Init call instantiates another copy of the summon particle and points m_chaSummon
        // at that copy.
        GameObject chaSummonPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/friend_summon");
        if (chaSummonPrefab)
        {
            GameObject chaSummon = GameObject.Instantiate(chaSummonPrefab) as GameObject;
            chaSummon.transform.parent = transform;
            chaSummon.transform.localPosition = Vector3.zero;
            chaSummon.transform.localScale = Vector3.one;
            m_chaSummon = chaSummon.GetComponent<ParticleSystem>();
            // Parked at y 9999 until a summon moves it to its own position and plays it.
            m_chaSummon.transform.position = new Vector3(0, 9999, 0);

            // The particle is cleared and stopped so it shows nothing until the first summon calls
            // Play.
            if (m_chaSummon)
            {
                m_chaSummon.Clear();
                m_chaSummon.Stop();
                m_chaSummon.IsAlive();
            }
        }
        
        // The helper slot is either a ProductData, holding unit ids in a slash-separated string,
        // or a friend's FriendInfo, holding equipped unit slots. At most 3 helper units are
        // pre-created.
        if(User.myInfo.equipSlot.helperSlot)
        {
            int unitCnt = 0;
            if(User.myInfo.equipSlot.helperSlot is ProductData)
            {
                ProductData productData = (ProductData)User.myInfo.equipSlot.helperSlot;
                int[] baseFriendIds = null;
                // For example, "12/34/56" gives ids 12, 34 and 56. int.Parse throws on an empty or
                // non-numeric segment, such as one left by a trailing slash.
                string[] friends = productData.data.Split('/');
                if(friends != null)
                {
                    baseFriendIds = new int[friends.Length];
                    for(int i=0; i<baseFriendIds.Length; ++i)
                    {
                        baseFriendIds[i] = int.Parse(friends[i]);
                    }
                }
                if (baseFriendIds != null)
                {
                    // unitCnt advances together with i on every pass, so the cap simply keeps the
                    // first three ids.
                    for (int i = 0; i < baseFriendIds.Length && unitCnt < 3; ++unitCnt, i++)
                    {
                        _CreateUnitObject(baseFriendIds[i], new Unit(-1, baseFriendIds[i], User.myInfo.level, 0, 0), 1);
                    }
                }
                
            }
            else if (User.myInfo.equipSlot.helperSlot is User.FriendInfo)
            {
                User.FriendInfo friendInfo = (User.FriendInfo)User.myInfo.equipSlot.helperSlot;
                // Here unitCnt only counts filled slots, so empty slots do not use up the cap of
                // 3.
                for (int i = 0; i < friendInfo.equipSlot.unitSlots.Length && unitCnt < 3; ++i)
                {
                    if (friendInfo.equipSlot.unitSlots[i])
                    {
                        _CreateUnitObject(friendInfo.equipSlot.unitSlots[i].objectID, friendInfo.equipSlot.unitSlots[i], 1);
                        unitCnt++;
                    }
                }
            }

        }

        // The summon slot's unit is pooled through a fresh Unit built from its unitID at the
        // player's level.
        if (User.myInfo.equipSlot.summonSlot != null)
        {
            _CreateUnitObject(User.myInfo.equipSlot.summonSlot.objectID, new Unit(-1, User.myInfo.equipSlot.summonSlot.unitID, User.myInfo.level, 0, 0), 1);
        }

        yield return 0;

        // For each stage appear unit, the count of pooled copies is GetAppearUnitRatio(i), passed
        // as createCnt. Its level comes from GetAppearUnitLv(i).
        for (int i = 0; i < stageData.se_appearUnit.Length; ++i)
        {
            UnitData unitData = UnitTable.GetUnitData(stageData.se_appearUnit[i].Get());
            if (unitData != null)
            {
                Unit appearUnit = new Unit(-1, unitData.unitID, stageData.GetAppearUnitLv(i), 0, 0);

                _CreateUnitObject(appearUnit.objectID, appearUnit, stageData.GetAppearUnitRatio(i));
            }
        }

        yield return 0;

        // Semi bosses yield a frame after each entry, while the boss loop below creates all of its
        // entries within one frame.
        if (stageData.se_semiBoss != null)
        {
            for (int i = 0; i < stageData.se_semiBoss.Length; ++i)
            {
                UnitData unitData = UnitTable.GetUnitData(stageData.GetSemiBoss(i));
                if (unitData != null)
                {
                    Unit semiBossUnit = new Unit(-1, unitData.unitID, stageData.GetSemiBossLv(i), 0, 0);

                    _CreateUnitObject(semiBossUnit.objectID, semiBossUnit, 1);
                }

                yield return 0;
            }
        }

        if (stageData.se_boss != null)
        {
            for (int i = 0; i < stageData.se_boss.Length; ++i)
            {
                UnitData unitData = UnitTable.GetUnitData(stageData.GetBoss(i));
                if (unitData != null)
                {
                    Unit bossUnit = new Unit(-1, unitData.unitID, stageData.GetBossLv(i), 0, 0);

                    _CreateUnitObject(bossUnit.objectID, bossUnit, 1);
                }
            }
        }

		yield return 0;

        // The static respawn count is reset only after every object for the stage exists.
        UnitObject.ResetRespawnCount();
    }

    /// <summary>
    /// Coroutine that builds a player-versus-player match against the given friend. Both camps come
    /// from user data and each gets a PVPRespawnController. Both sides' PVP slots, heroes and
    /// hero-rune summons are pooled. The opponent is stored in m_enemy for SummonEnemyHero. Like
    /// Init, it must complete before the buildings are started or units respawned.
    /// </summary>
    public IEnumerator PVPInit(User.FriendInfo enemy, StageData stageData)
    {
        Clear();

        limitMinXPos = stageData.startXPos + 1;
        limitMaxXPos = stageData.endXPos - 1;

        BaseCampObjectData playerBaseCampData = User.myInfo.GetBaseCampObjectData();

        // No respawn infos are passed to either camp here. Spawning comes from the
        // PVPRespawnController components added below.
        m_playerBaseCamp = BaseCampObject.CreateBaseCampObject(playerBaseCampData, null, TObject.CampType.Player);
        m_playerBaseCamp.SetPosition(new Vector3(stageData.startXPos + 2.5f, 2.5f, 139));

        
        PVPRespawnController playerAI = playerBaseCamp.gameObject.AddComponent<PVPRespawnController>();
        playerAI.SetAppearEntityInfo(User.myInfo);
        
        BaseCampObjectData enemyBaseCampData = enemy.GetBaseCampObjectData();

        m_enemyBaseCamp = BaseCampObject.CreateBaseCampObject(enemyBaseCampData, null, TObject.CampType.Enemy);
        m_enemyBaseCamp.SetPosition(new Vector3(stageData.endXPos - 2.5f, 2.5f, 139));


        PVPRespawnController enemyAI = m_enemyBaseCamp.gameObject.AddComponent<PVPRespawnController>();
        enemyAI.SetAppearEntityInfo(enemy);

        // Both respawn controllers are handed to the in-game UI after they are configured.
        IngameUIManager.Instance.InitPVPMap(playerAI, enemyAI);

        // Uses the same even tower spacing as Init. For example, 3 towers on a 0 to 100 lane stand
        // at 25, 50 and 75.
        m_towerObjects = new TowerObject[stageData.towerCnt];
        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i] = TowerObject.CreateTowerObject();
            m_towerObjects[i].Respawn(new Vector3(stageData.startXPos + (stageData.endXPos - stageData.startXPos) / (m_towerObjects.Length + 1) * (i + 1), 3, 140));
        }

        SetStartBuilding(false);
        SetActiveBuilding(true);

        // Unit and Summon slots pool one unit each. Item slots go through _CreateActiveObject,
        // which makes 5 objects for FireBall and 1 for any other item type.
        if (User.myInfo.pvpSlot != null)
        {
            foreach(KeyValuePair<Entity, PVPSlotInfo> pair in User.myInfo.pvpSlot.Slots)
            {
                if (pair.Value.slotType == PVPSlotInfo.PVPSlotType.Unit || pair.Value.slotType == PVPSlotInfo.PVPSlotType.Summon)
                {
                    Unit unit = (Unit)pair.Value.slot;
                    _CreateUnitObject(unit.objectID, unit, 1);
                }
                else if (pair.Value.slotType == PVPSlotInfo.PVPSlotType.Item)
                {
                    _CreateActiveObject((Item)pair.Value.slot);
                }
            }
        }
        
        yield return 0;

        GameObject chaSummonPrefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/friend_summon");
        if (chaSummonPrefab)
        {
            GameObject chaSummon = GameObject.Instantiate(chaSummonPrefab) as GameObject;
            chaSummon.transform.parent = transform;
            chaSummon.transform.localPosition = Vector3.zero;
            chaSummon.transform.localScale = Vector3.one;
            m_chaSummon = chaSummon.GetComponent<ParticleSystem>();
            m_chaSummon.transform.position = new Vector3(0, 9999, 0);

            if (m_chaSummon)
            {
                m_chaSummon.Clear();
                m_chaSummon.Stop();
                m_chaSummon.IsAlive();
            }
        }

        // The opponent's slots are pooled by the same rules as the player's. Both sides share the
        // same pools because the keys are object and item ids.
        if (enemy.pvpSlot != null)
        {
            foreach (KeyValuePair<Entity, PVPSlotInfo> pair in enemy.pvpSlot.Slots)
            {
                if (pair.Value.slotType == PVPSlotInfo.PVPSlotType.Unit || pair.Value.slotType == PVPSlotInfo.PVPSlotType.Summon)
                {
                    Unit unit = (Unit)pair.Value.slot;
                    _CreateUnitObject(unit.objectID, unit, 1);
                }
                else if (pair.Value.slotType == PVPSlotInfo.PVPSlotType.Item)
                {
                    _CreateActiveObject((Item)pair.Value.slot);
                }
            }
        }

        if(User.myInfo.heroSlot != null)
        {
            _CreateUnitObject(User.myInfo.heroSlot.objectID, User.myInfo.heroSlot, 1);
        }

        if (enemy.heroSlot != null)
        {
            _CreateUnitObject(enemy.heroSlot.objectID, enemy.heroSlot, 1);
        }

        if (User.myInfo.heroSlot != null)
        {
            for (int i = 0; i < User.myInfo.heroSlot.equipRune.Length; ++i)
            {
                if (User.myInfo.heroSlot.equipRune[i] != null)
                {
                    for (int j = 0; j < User.myInfo.heroSlot.equipRune[i].runeData.GetSkills().attributes.Count; ++j)
                    {
                        EKSkillData.Attribute attribute = User.myInfo.heroSlot.equipRune[i].runeData.GetSkills().attributes[j];
                        if (attribute.actionType == EKActionType.Summon)
                        {
                            List<int> summonId = attribute.GetSummonId(User.myInfo.heroSlot.equipRune[i].reinforcement);
                            for (int k = 0; k < summonId.Count; ++k)
                            {
                                _CreateUnitObject(summonId[k], new Unit(-1, summonId[k], User.myInfo.level, 0, 0), 1);
                            }
                        }
                    }
                }
            }
        }

        // The opponent's rune summons are built at enemy.level rather than the player's level.
        if(enemy.heroSlot != null)
        {
            for (int i = 0; i < enemy.heroSlot.equipRune.Length; ++i)
            {
                if (enemy.heroSlot.equipRune[i] != null)
                {
                    for (int j = 0; j < enemy.heroSlot.equipRune[i].runeData.GetSkills().attributes.Count; ++j)
                    {
                        EKSkillData.Attribute attribute = enemy.heroSlot.equipRune[i].runeData.GetSkills().attributes[j];
                        if (attribute.actionType == EKActionType.Summon)
                        {
                            List<int> summonId = attribute.GetSummonId(enemy.heroSlot.equipRune[i].reinforcement);
                            for (int k = 0; k < summonId.Count; ++k)
                            {
                                _CreateUnitObject(summonId[k], new Unit(-1, summonId[k], enemy.level, 0, 0), 1);
                            }
                        }
                    }
                }
            }
        }

        // 기본설정상황
        playerBaseCamp.SetFlagManNpcInfo(-1, 1, 0);
        playerBaseCamp.SetEndureInfo(false, 0);

        // Kept so SummonEnemyHero can find the opponent's hero slot later. Init does not assign
        // this field.
        m_enemy = enemy;

        yield return 0;

        UnitObject.ResetRespawnCount();
    }
    #endregion

    /// <summary>
    /// Decides whether a dangerous hero should fall back. It never does when isDangerous is false.
    /// </summary>
    public bool RunAwayCheck(HeroObject target)
    {
        if(target.isDangerous() == false)
        {
            return false;
        }
        if (target.currentCamp == TObject.CampType.Player)
        {
            // A player hero falls back when the enemy front unit can act on it, or when the hero
            // itself is the player's front unit, and in both cases only while its centre is past
            // the player camp's centre. The enemy branch mirrors this with a less-than test
            // against the enemy camp.
            if (firstEnemyUnit != null &&
                firstEnemyUnit.AvailableAction(target, 
                                                firstEnemyUnit.defaultTargetInfo, 0f) && target.centerXPos > playerBaseCamp.centerXPos)
            {
                return true;
            }
            else if (firstPlayerUnit == target && target.centerXPos > Instance.playerBaseCamp.centerXPos)
            {
                return true;
            }
            
        }
        else //enemy
        {
            if (firstPlayerUnit != null &&
                firstPlayerUnit.AvailableAction(target, 
                                                firstPlayerUnit.defaultTargetInfo, 0f) && target.centerXPos < enemyBaseCamp.centerXPos)
            {
                return true;
            }
            else if (firstEnemyUnit == target && target.centerXPos < enemyBaseCamp.centerXPos)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reports whether the opposing camp's front unit can act on target with its defaultTargetInfo.
    /// It is false when that camp has no front unit.
    /// </summary>
    public bool AvailableAttackForFirstOtherCampUnit(UnitObject target)
    {
        if (target.currentCamp == TObject.CampType.Player)
        {
            if (Instance.firstEnemyUnit != null && Instance.firstEnemyUnit.AvailableAction(target, Instance.firstEnemyUnit.defaultTargetInfo, 0f))
            {
                return true;
            }
        }
        else //enemy
        {
            if (Instance.firstPlayerUnit != null && Instance.firstPlayerUnit.AvailableAction(target, Instance.firstPlayerUnit.defaultTargetInfo, 0f))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Resets both camps before switching every building to started. It needs an earlier Init or
    /// PVPInit.
    /// </summary>
    public void StartBaseCamp()
    {
        m_enemyBaseCamp.ResetData();
        m_playerBaseCamp.ResetData();

        SetStartBuilding(true);
    }

    /// <summary>
    /// Shows or hides both camps and every tower together.
    /// </summary>
    public void SetActiveBuilding(bool isActive)
    {
        m_enemyBaseCamp.SetActive(isActive);
        m_playerBaseCamp.SetActive(isActive);
        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i].SetActive(isActive);
        }
    }

    /// <summary>
    /// Starts or stops both camps and every tower. Init and PVPInit call it with false, and
    /// StartBaseCamp calls it with true.
    /// </summary>
    public void SetStartBuilding(bool isActive)
    {
        m_enemyBaseCamp.SetStart(isActive);
        m_playerBaseCamp.SetStart(isActive);
        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i].SetStart(isActive);
        }
    }

    /// <summary>
    /// Pauses or resumes every active unit in both camps, every tower and both camps. Pooled idle
    /// units are not touched.
    /// </summary>
    public void SetPause(bool isPause)
    {
        for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
        {
            m_activeEnemyUnitList[i].SetPause(isPause);
        }

        for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
        {
            m_activePlayerUnitList[i].SetPause(isPause);
        }

        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i].SetPause(isPause);
        }

        m_enemyBaseCamp.SetPause(isPause);
        m_playerBaseCamp.SetPause(isPause);
    }

    /// <summary>
    /// Returns the battlefield to its pre-start state without rebuilding it. Every active unit goes
    /// back to its pool, the lists and first units are emptied, the buildings are stopped, and the
    /// towers and camps are reset and sent the IDLE input.
    /// </summary>
    public void ResetObjectManager()
    {
        for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
        {
            // The unit goes back into the pool, where _AddUnitPool hides it, before its data is
            // reset. Flag units are covered here too, because they are also in their camp list.
            _AddUnitPool(m_activeEnemyUnitList[i].objectTypeId, m_activeEnemyUnitList[i]);
            m_activeEnemyUnitList[i].ResetData();
        }

        for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
        {
            _AddUnitPool(m_activePlayerUnitList[i].objectTypeId, m_activePlayerUnitList[i]);
            m_activePlayerUnitList[i].ResetData();
        }

        m_activeEnemyUnitList.Clear();
        m_activePlayerUnitList.Clear();
        m_activeFlagUnitList.Clear();


        m_firstPlayerUnit = null;
        m_firstEnemyUnit = null;


        SetStartBuilding(false);
        UnitObject.ResetRespawnCount();

        // Each tower is reset before the IDLE message is sent, so the state machine restarts from
        // clean data. The camps follow the same order below.
        for (int i = 0; i < m_towerObjects.Length; ++i)
        {
            m_towerObjects[i].ResetData();
            CFSM.SendFSMMessage(m_towerObjects[i], FSM_INPUT.FSM_INPUT_ID_IDLE);
        }

        // base camp
        m_playerBaseCamp.ResetData();
        m_enemyBaseCamp.ResetData();

        CFSM.SendFSMMessage(m_playerBaseCamp, FSM_INPUT.FSM_INPUT_ID_IDLE);
        CFSM.SendFSMMessage(m_enemyBaseCamp, FSM_INPUT.FSM_INPUT_ID_IDLE);
    }

    /// <summary>
    /// Tops the pool for objectID up to createCnt objects. Each new unit is parented under the
    /// manager and pooled hidden.
    /// </summary>
    private UnitObject _CreateUnitObject(int objectID, Unit unitItem, int createCnt = 1)
    {
        UnitObject unitObject = null;
        if (m_unitPool.ContainsKey(objectID))
        {
            // The target count is reduced by what is already pooled. For example, with 5 pooled
            // and createCnt 20, the loop creates 15. With 20 or more already pooled, createCnt is
            // zero or negative and nothing is created.
            createCnt -= m_unitPool[objectID].Count;
        }
        for (int i = 0; i < createCnt; ++i)
        {
            unitObject = UnitObject.CreateUnitObject(objectID, unitItem);
            if (unitObject != null)
            {
                unitObject.transform.parent = transform;
                _AddUnitPool(objectID, unitObject);
            }
        }

        // Returns the last unit created in this call. It is null when nothing was created or when
        // every creation failed.
        return unitObject;
    }

    /// <summary>
    /// Checks whether tower ownership ends the battle. Outside PVP it only acts under the Capture
    /// condition and leaves the win rule to the UI's tower count check. In PVP, holding towerCnt
    /// towers wins or loses at once, and at time over the tower counts are compared.
    /// </summary>
    public void CheckCaptureWin(bool isTimeOver = false)
    {
        if (!StageManager.Instance.isPVP)
        {
            if (Stage.selectStageData.vConditionType != StageData.VConditionType.Capture)
                return;

            int playerCampCaptureTowerCount = 0;

            for (int i = 0; i < towerObjects.Length; i++)
            {
                if (towerObjects[i].currentCamp == TObject.CampType.Player)
                    playerCampCaptureTowerCount++;
            }

            IngameUIManager.Instance.SetTowerCaptureCount(playerCampCaptureTowerCount);

            if (IngameUIManager.Instance.CheckTowerCaptureCount(playerCampCaptureTowerCount))
                StageManager.Instance.Win();
        }
        else
        {
            int playerCamp = 0;
            int enemyCamp = 0;

            for (int i = 0; i < towerObjects.Length; i++)
            {
                if (towerObjects[i].currentCamp == TObject.CampType.Player)
                    playerCamp++;
                else if (towerObjects[i].currentCamp == TObject.CampType.Enemy)
                    enemyCamp++;
            }

            if (!isTimeOver)
            {
                // Compares against Stage.selectStageData.towerCnt, so a win needs that many
                // towers. With 3 towers, player-held 3 wins and enemy-held 3 loses.
                if (playerCamp >= Stage.selectStageData.towerCnt)
                {
                    StageManager.Instance.Win();
                }
                else if (enemyCamp >= Stage.selectStageData.towerCnt)
                {
                    StageManager.Instance.Lose();
                }
            }
            else
            {
                // At time over the larger tower count wins and equal counts draw. Player 2 against
                // enemy 1 wins, and 1 against 1 draws, including 0 against 0.
                if (playerCamp > enemyCamp)
                {
                    StageManager.Instance.Win();
                }
                else if (playerCamp < enemyCamp)
                {
                    StageManager.Instance.Lose();
                }
                else
                {
                    StageManager.Instance.Draw();
                }
            }
        }
    }

    /// <summary>
    /// A cached flag that is only refreshed when CheckNpcLive is called.
    /// </summary>
    public bool isNpcLive
    {
        get;
        private set;
    }
    public void CheckNpcLive()
    {
        isNpcLive = Instance.npcUnit != null && Instance.npcUnit.isLive;
    }

    /// <summary>
    /// Creates item objects for one PVP item slot. Only FireBall makes 5; every other type makes 1.
    /// Each new object is parented under the manager and pooled hidden under its type id.
    /// </summary>
    private ItemObject _CreateActiveObject(Item activeItem)
    {
        ItemObject itemObject = null;
        // The item id is cast to ItemType and back to int for the pool key, so the key equals
        // activeItem.itemId.
        ItemObject.ItemType itemType = (ItemObject.ItemType)activeItem.itemId;

        int createCnt = 1;
        switch (itemType)
        {
            case ItemObject.ItemType.FireBall: createCnt = 5; break;
        }

        for (int i = 0; i < createCnt; ++i)
        {
            if (!m_itemPool.ContainsKey(activeItem.itemId))
            {
                itemObject = ItemObject.CreateItemObject(activeItem);
                if (itemObject != null)
                {
                    itemObject.transform.parent = transform;
                }
            }
            else
            {
                itemObject = ItemObject.CreateItemObject(activeItem);
                if (itemObject != null)
                {
                    itemObject.transform.parent = transform;
                }
            }

            if (itemObject != null)
            {
                _AddItemPool((int)itemType, itemObject);
            }
        }
        return itemObject;
    }

    /// <summary>
    /// Creates item objects for one equipped item in Init: 5 FireBall, 1 Nuclear or 2 WindStorm.
    /// The wind storm count lets one storm per camp be shown at a time. Any other type creates
    /// nothing and returns null.
    /// </summary>
    private ItemObject _CreateActiveObjects(Item activeItem)
    {
        ItemObject itemObject = null;
        ItemObject.ItemType itemType = (ItemObject.ItemType)activeItem.itemId;

        int createCnt = 0;
        switch (itemType)
        {
            case ItemObject.ItemType.FireBall: createCnt = 5; break;
            case ItemObject.ItemType.Nuclear: createCnt = 1; break;
            case ItemObject.ItemType.WindStorm: createCnt = 2; break; // Items cnt
        }

        for (int i = 0; i < createCnt; ++i)
        {
            if (!m_itemPool.ContainsKey(activeItem.itemId))
            {
                itemObject = ItemObject.CreateItemObject(activeItem);
                if (itemObject != null)
                {
                    itemObject.transform.parent = transform;
                }
            }
            else
            {
                itemObject = ItemObject.CreateItemObject(activeItem);
                if (itemObject != null)
                {
                    itemObject.transform.parent = transform;
                }
            }

            if (itemObject != null)
            {
                _AddItemPool((int)itemType, itemObject);
            }
        }
        return itemObject;
    }
    /// <summary>
    /// Empties only the two pools and the player and enemy active lists. The flag list, the first
    /// units, the buildings and the scene objects themselves are left as they are.
    /// </summary>
    public void Clear()
    {
        m_itemPool.Clear();
        m_unitPool.Clear();
        m_activeEnemyUnitList.Clear();
        m_activePlayerUnitList.Clear();
    }

    /// <summary>
    /// Hides the unit and adds it to its objectID list, creating the list if needed. A unit already
    /// in the list is not added twice. Null is ignored.
    /// </summary>
    private void _AddUnitPool(int objectId, UnitObject unitObject)
    {
        if (unitObject != null)
        {
            unitObject.HideObject();
            if (!m_unitPool.ContainsKey(objectId))
            {
                m_unitPool.Add(objectId, new List<UnitObject>());
            }
            if (!m_unitPool[objectId].Contains(unitObject))
            {
                m_unitPool[objectId].Add(unitObject);
            }
        }
    }

    /// <summary>
    /// Hides the item and pools it under itemID without duplicates. Null is ignored.
    /// </summary>
    private void _AddItemPool(int itemID, ItemObject itemObject)
    {
        if (itemObject != null)
        {
            itemObject.HideItem();
            if (!m_itemPool.ContainsKey(itemID))
            {
                m_itemPool.Add(itemID, new List<ItemObject>());
            }
            if (!m_itemPool[itemID].Contains(itemObject))
            {
                m_itemPool[itemID].Add(itemObject);
            }
        }
    }

    /// <summary>
    /// Puts a pooled or newly created unit for unitItem into play at the camp's spawn point. With
    /// isCreate false, the pool must already hold an idle unit of that objectID, because the result
    /// is used without a null check.
    /// </summary>
    public UnitObject RespawnUnit(TObject baseCamp, Unit unitItem, bool isCreate = true)
    {
        UnitObject unitObject = GetDeactiveUnit(unitItem, isCreate);
        
        // The camp is set before ActiveUnit, because ActiveUnit chooses the enemy or player list
        // from currentCamp.
        unitObject.SetCampType(baseCamp.currentCamp);
        ActiveUnit(unitObject);

        // The level is applied from unitItem each time, because a pooled object may have been used
        // before at another level.
        unitObject.ChangeStatusLv(unitItem.level);
        unitObject.Respawn(baseCamp);

        if (OnRespawnUnit != null)
        {
            OnRespawnUnit(unitObject);
        }
        return unitObject;
    }

    /// <summary>
    /// Same sequence as the overload above, but it passes unitXPos to Respawn. SummonSkill and
    /// AppearFriend use it to line up several units.
    /// </summary>
    public UnitObject RespawnUnit(TObject baseCamp, Unit unitItem, float unitXPos, bool isCreate = true)
    {
        UnitObject unitObject = GetDeactiveUnit(unitItem, isCreate);
        unitObject.SetCampType(baseCamp.currentCamp);
        ActiveUnit(unitObject);
        unitObject.ChangeStatusLv(unitItem.level);
        unitObject.Respawn(baseCamp, unitXPos);

        if (OnRespawnUnit != null)
        {
            OnRespawnUnit(unitObject);
        }
        return unitObject;
    }

    /// <summary>
    /// Respawn by unit id, used where only an id, a level and an HP value are known. When the pool
    /// is empty and isCreate is false, no unit is activated.
    /// </summary>
    public UnitObject RespawnUnit(TObject baseCamp, int unitId, int unitLv, int unitHp, bool isCreate = true)
    {
        UnitObject unitObject = GetDeactiveUnit(unitId, unitId, unitLv, isCreate);
        if (unitObject)
        {
            unitObject.SetCampType(baseCamp.currentCamp);
            ActiveUnit(unitObject);
            unitObject.ChangeStatusLv(unitLv);
            unitObject.Respawn(baseCamp);
            // Only a positive unitHp is applied, after Respawn. Zero or less keeps whatever HP
            // Respawn leaves.
            if (unitHp > 0)
            {
                unitObject.unitObjData.SetCurrentHitPoint(unitHp);
            }
        }

        if (OnRespawnUnit != null)
        {
            OnRespawnUnit(unitObject);
        }
        return unitObject;
    }

    /// <summary>
    /// Builds a throwaway Unit with id -1 from unitId and unitLv and delegates to the overload
    /// below, so the pool that is searched is that Unit's objectID.
    /// </summary>
    public UnitObject GetDeactiveUnit(int objectId, int unitId, int unitLv, bool isCreate = true)
    {
        Unit unitItem = new Unit(-1, unitId, unitLv, 0, 0);
        return GetDeactiveUnit(unitItem, isCreate);
    }

    /// <summary>
    /// Finds an idle unit for unitItem.objectID, creating an empty pool list if none exists yet.
    /// </summary>
    public UnitObject GetDeactiveUnit(Unit unitItem, bool isCreate = true)
    {
        if (!m_unitPool.ContainsKey(unitItem.objectID))
        {
            m_unitPool.Add(unitItem.objectID, new List<UnitObject>());
        }
        List<UnitObject> deactiveUnitObjects = m_unitPool[unitItem.objectID];

        // Returns the first pooled unit without removing it. The caller must pass it to
        // ActiveUnit, which removes it, or the same object would be handed out again.
        if (deactiveUnitObjects.Count > 0)
        {
            return deactiveUnitObjects[0]; 
        }

        // An empty pool creates exactly one unit when isCreate is set. That unit is pooled hidden
        // and then returned.
        if (isCreate)
        {
            return _CreateUnitObject(unitItem.objectID, unitItem, 1); 
        }

        return null;
    }

    /// <summary>
    /// Moves a unit from its pool into play: it joins its camp list, joins the flag list if its
    /// type is Special, leaves the pool and is activated.
    /// </summary>
    public void ActiveUnit(UnitObject unit)
    {
        if (unit.currentCamp == TObject.CampType.Enemy)
        {
            m_activeEnemyUnitList.Add(unit);
        }
        else
        {
            m_activePlayerUnitList.Add(unit);
        }

        if (unit.unitItem.unitData.unitType == Lorneren.UnitType.Special)
        {
            m_activeFlagUnitList.Add(unit);
        }

        // This throws if no pool list exists under objectTypeId. Units that came from
        // GetDeactiveUnit always have one.
        m_unitPool[unit.objectTypeId].Remove(unit);
        unit.SetActive(true);
    }

    /// <summary>
    /// Takes a unit out of play. It clears the npc and first-unit references that point to it,
    /// drops it from every active list and pools it hidden. A removed first unit stays null until
    /// UpdateFirstUnit runs.
    /// </summary>
    public void DeactiveUnit(UnitObject unit)
    {
        if (Instance.npcUnit == unit)
            Instance.npcUnit = null;

        if (m_activeEnemyUnitList.Contains(unit))
        {
            m_activeEnemyUnitList.Remove(unit);
        }
        else if (m_activePlayerUnitList.Contains(unit))
        {
            m_activePlayerUnitList.Remove(unit);
        }

        if(m_activeFlagUnitList.Contains(unit))
        {
            m_activeFlagUnitList.Remove(unit);
        }

        if (unit == m_firstPlayerUnit)
        {
            m_firstPlayerUnit = null;
        }
        if (unit == m_firstEnemyUnit)
        {
            m_firstEnemyUnit = null;
        }

        _AddUnitPool(unit.objectTypeId, unit); 
    }

    
    

    /// <summary>
    /// Recomputes the front unit of each camp by sorting both active lists in place. Afterwards
    /// index 0 of each list is its first unit, which GetTargetUnit then scans from.
    /// </summary>
    public void UpdateFirstUnit()
    {
        m_firstPlayerUnit = null;
        m_firstEnemyUnit = null;

        // Live units sort ahead of dead ones, and live player units sort by rightXPos from highest
        // to lowest. Units at 12, 30 and 18 end up as 30, 18, 12, so the unit nearest the enemy
        // end is first.
        m_activePlayerUnitList.Sort((x, y) => {
                if (x.isLive && y.isLive)
                {
                    if (x.rightXPos < y.rightXPos)
                    {
                        return 1;
                    }
                    else if (x.rightXPos > y.rightXPos)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (x.isLive)
                {
                    return -1;
                }
                else if (y.isLive)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
        });

        // If every player unit is dead but the list is not empty, index 0 is still taken, so the
        // first unit can be a dead one.
        if (m_activePlayerUnitList.Count > 0)
        {
            m_firstPlayerUnit = m_activePlayerUnitList[0];
        }

        // Live enemy units sort by leftXPos from lowest to highest, so the enemy nearest the
        // player end is first. Dead units again go last.
        m_activeEnemyUnitList.Sort((x, y) => {
                if (x.isLive && y.isLive)
                {
                    if (x.leftXPos < y.leftXPos)
                    {
                        return -1;
                    }
                    else if (x.leftXPos > y.leftXPos)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else if (x.isLive)
                {
                    return -1;
                }
                else if (y.isLive)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
        });

        if (m_activeEnemyUnitList.Count > 0)
        {
            m_firstEnemyUnit = m_activeEnemyUnitList[0];
        }
    }

    /// <summary>
    /// Picks one target for ownerObject according to targetInfo. The first units are refreshed when
    /// either of them has died. The group is resolved to a camp, and that camp's active list is
    /// scanned in its current order using the rule for the target type. When no unit qualifies, the
    /// camp's base is used if ownerObject can act on it.
    /// </summary>
    public TObject GetTargetUnit(TObject ownerObject, EKTargetInfo targetInfo)
    {
        TObject.CampType targetCampType = TObject.CampType.None;
        TObject target = null;
        if ((m_firstEnemyUnit != null && !m_firstEnemyUnit.isLive) || (m_firstPlayerUnit != null && !m_firstPlayerUnit.isLive))
        {
            UpdateFirstUnit();
        }

        if (targetInfo.targetGroup == EKTargetGroup.Self)
        {
            targetCampType = ownerObject.currentCamp;
            target = ownerObject;
            return target;
        }

        // Player owners aiming at Enemy and enemy owners aiming at Ally both search the enemy
        // camp. Every other pairing searches the player camp, for example a player owner aiming at
        // Ally.
        if ((ownerObject.currentCamp == TObject.CampType.Player && targetInfo.targetGroup == EKTargetGroup.Enemy) ||
                (ownerObject.currentCamp == TObject.CampType.Enemy && targetInfo.targetGroup == EKTargetGroup.Ally))
        {
            targetCampType = TObject.CampType.Enemy;
        }
        else
        {
            targetCampType = TObject.CampType.Player;
        }
        bool isEnemy = targetInfo.targetGroup == EKTargetGroup.Enemy;

        List<UnitObject> searchUnitList = new List<UnitObject>();
        TObject searchBaseCamp;
        if (targetCampType == TObject.CampType.Player)
        {
            searchUnitList = activePlayerUnitList;
            searchBaseCamp = playerBaseCamp;
        }
        else
        {
            searchUnitList = activeEnemyUnitList;
            searchBaseCamp = enemyBaseCamp;
        }

        // In every case except All, when targeting enemies, a unit in the DEFENSE state ends the
        // scan. It is only taken if the owner can act on it, so units behind a defender cannot be
        // picked.
        switch (targetInfo.targetType)
        {
            case EKTargetType.Foward: // 앞
                // Forward takes the first unit the owner can act on. The scan also stops at the
                // first unreachable unit for which isUnitFoward is true when targeting enemies, or
                // false when targeting allies.
                for (int i = 0; i < searchUnitList.Count; ++i)
                {
                    if(isEnemy && searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
                    {
                        if (ownerObject.AvailableAction(searchUnitList[i], targetInfo, 0f))
                        {
                            target = searchUnitList[i];
                        }
                        break;
                    }


                    if (ownerObject.AvailableAction(searchUnitList[i], targetInfo, 0f))
                    {
                        target = searchUnitList[i];
                        break;
                    }

                    if (isEnemy && ownerObject.isUnitFoward(searchUnitList[i]))
                    {
                        break;
                    }

                    if (!isEnemy && !ownerObject.isUnitFoward(searchUnitList[i]))
                    {
                        break;
                    }
                }
                break;
            case EKTargetType.Boss: // Boss 우선 taghit
                // Boss takes the first reachable unit that is a boss of object type Unit. Without
                // one, it keeps the first reachable unit met before the scan stops.
                for (int i = 0; i < searchUnitList.Count; ++i)
                {
                    if(isEnemy && searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
                    {
                        if (target == null && ownerObject.AvailableAction(searchUnitList[i], targetInfo, 0f))
                        {
                            target = searchUnitList[i];
                        }
                        break;
                    }

                    if (ownerObject.AvailableAction(searchUnitList[i], targetInfo, 0f))
                    {
                        if (searchUnitList[i].objType == TObject.ObjectType.Unit && searchUnitList[i].isBoss)
                        {
                            target = searchUnitList[i];
                            break;
                        }
                        else if(target == null)
                        {
                            target = searchUnitList[i];
                        }
                    }
                    else
                    {
                        if (isEnemy && ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }

                        if (!isEnemy && !ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }
                    }
                }
                break;
            case EKTargetType.Back: // 뒤
                // Back overwrites target with every reachable unit, so the last reachable unit
                // before the scan stops wins.
                for (int i = 0; i < searchUnitList.Count; ++i)
                {
                    if(isEnemy && searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
                    {
                        if (ownerObject.AvailableAction(searchUnitList[i], targetInfo, 0f))
                        {
                            target = searchUnitList[i];
                        }
                        break;
                    }

                    if (ownerObject.AvailableAction(searchUnitList[i], targetInfo))
                    {
                        target = searchUnitList[i];
                    }
                    else
                    {
                        if (isEnemy && ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }

                        if (!isEnemy && !ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }
                    }
                }
                break;
            case EKTargetType.Week:// 체력순
                // Week keeps the reachable unit with the lowest remainHPPercent. On a tie the
                // earlier unit stays, for example 40 against 40 keeps the first.
                for (int i = 0; i < searchUnitList.Count; ++i)
                {
                    if(isEnemy && searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
                    {
                        if (target == null && ownerObject.AvailableAction(searchUnitList[i], targetInfo))
                        {
                            target = searchUnitList[i];
                        }
                        break;
                    }

                    if (ownerObject.AvailableAction(searchUnitList[i], targetInfo))
                    {
                        if (target == null)
                        {
                            target = searchUnitList[i];
                        }
                        else if (target.objectData.remainHPPercent > searchUnitList[i].objectData.remainHPPercent)
                        {
                            target = searchUnitList[i];
                        }
                    }
                    else
                    {
                        if (isEnemy && ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }

                        if (!isEnemy && !ownerObject.isUnitFoward(searchUnitList[i]))
                        {
                            break;
                        }
                    }
                }
                break;
            case EKTargetType.All: // 전부
                // All takes index 0 without checking whether the owner can act on it. The base
                // camp fallback only applies when the list is empty.
                if (searchUnitList.Count > 0)
                {
                    target = searchUnitList[0];
                }
                break;
        }
        if (target == null && ownerObject.AvailableAction(searchBaseCamp, targetInfo))
        {
            target = searchBaseCamp;
        }

        return target;
    }

    /// <summary>
    /// Returns what the given camp should face first: the opposing front unit, or the opposing base
    /// camp when that camp is live and the unit is missing or at or beyond it. For a Player owner
    /// with the enemy base at x 78, a front enemy with leftXPos 80 yields the base, while one at 70
    /// yields the unit.
    /// </summary>
    public TObject GetFirstEnemyUnit(TObject.CampType ownerCampType)
    {
        TObject target = null;
        if (ownerCampType == TObject.CampType.Player)
        {
            target = m_firstEnemyUnit;

            if (m_enemyBaseCamp.isLive)
            {
                if (target == null || target.leftXPos >= m_enemyBaseCamp.cachedTransform.position.x)
                {
                    target = m_enemyBaseCamp;
                }
            }
        }
        else
        {
            target = m_firstPlayerUnit;

            if(m_playerBaseCamp.isLive)
            {
                if (target == null || target.rightXPos <= m_playerBaseCamp.cachedTransform.position.x)
                {
                    target = m_playerBaseCamp;
                }
            }
        }

        return target; 
    }

    /// <summary>
    /// Collects the targets in an area around targetPosition.x for targetInfo. The camp is resolved
    /// as in GetTargetUnit, except that Self means the owner's own camp.
    /// </summary>
    public List<TObject> GetAreaInUnits(TObject owner, Vector3 targetPosition, EKTargetInfo targetInfo)
    {
        TObject.CampType targetCampType = TObject.CampType.None;
        if (targetInfo.targetGroup == EKTargetGroup.Self)
        {
            targetCampType = owner.currentCamp;
        }
        else if ((owner.currentCamp == TObject.CampType.Player && targetInfo.targetGroup == EKTargetGroup.Enemy) || 
                (owner.currentCamp == TObject.CampType.Enemy && targetInfo.targetGroup == EKTargetGroup.Ally))
        {
            targetCampType = TObject.CampType.Enemy;
        }
        else
        {
            targetCampType = TObject.CampType.Player;
        }

        List<TObject> results = new List<TObject>();

        List<UnitObject> searchUnitList = new List<UnitObject>();
        TObject searchBaseCamp;
        if (targetCampType == TObject.CampType.Player)
        {
            searchUnitList = activePlayerUnitList;
            searchBaseCamp = playerBaseCamp;
        }
        else
        {
            searchUnitList = activeEnemyUnitList;
            searchBaseCamp = enemyBaseCamp;
        }

        bool isEnemy = targetInfo.targetGroup == EKTargetGroup.Enemy; 
        bool hasDefender = false;
        // Outside All, live units inside the area are added in list order. The first unit found in
        // the DEFENSE state is included and ends the scan, and it also keeps the base camp out of
        // the results.
        if (targetInfo.targetType != EKTargetType.All)
        {
            for (int i = 0; i < searchUnitList.Count; ++i)
            {
                if (searchUnitList[i].isLive && CheckAreaInUnit(searchUnitList[i], targetInfo.area, targetPosition.x))
                {
                    results.Add(searchUnitList[i]);
                    if (searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
                    {
                        hasDefender = true;
                        break;
                    }
                }
            }

            if (!hasDefender && searchBaseCamp.isLive && CheckAreaInUnit(searchBaseCamp, targetInfo.area, targetPosition.x))
            {
                results.Add(searchBaseCamp);
            }
        }
        else
        {
            // All adds every unit in the camp list without checking isLive or the area. The base
            // camp is added only for the Enemy group and only when it is live and inside the area.
            for (int i = 0; i < searchUnitList.Count; ++i)
            {
                results.Add(searchUnitList[i]);
            }

            if (isEnemy && searchBaseCamp.isLive && CheckAreaInUnit(searchBaseCamp, targetInfo.area, targetPosition.x))
            {
                results.Add(searchBaseCamp);
            }
        }

        return results;
    }

    /// <summary>
    /// Area search over one camp. A SummonUnitObject of that camp in the DEFENSE state, anywhere in
    /// the list, empties the results and also excludes the base, so the call returns an empty list.
    /// </summary>
    public List<TObject> GetAreaInUnits(TObject.CampType campType, float areaRange, float hitXPos)
    {
        List<TObject> results = new List<TObject>();

        List<UnitObject> searchUnitList = campType == TObject.CampType.Player ? m_activePlayerUnitList : m_activeEnemyUnitList;
        TObject searchBaseCamp = campType == TObject.CampType.Player ? m_playerBaseCamp : m_enemyBaseCamp;
        bool hasDefender = false;
        for (int i = 0; i < searchUnitList.Count; ++i)
        {
            if (searchUnitList[i] is SummonUnitObject && 
                searchUnitList[i].currentCamp == campType && 
                searchUnitList[i].currFSMMsg.m_nInputID == FSM_INPUT.FSM_INPUT_ID_DEFENSE)
            {
                hasDefender = true;
                results.Clear();
                break;
            }
            else
            {
                if (searchUnitList[i].isLive && CheckAreaInUnit(searchUnitList[i], areaRange, hitXPos))
                {
                    results.Add(searchUnitList[i]);
                }
            }
        }

        if (!hasDefender && searchBaseCamp.isLive && CheckAreaInUnit(searchBaseCamp, areaRange, hitXPos))
        {
            results.Add(searchBaseCamp);
        }

        return results;
    }

    /// <summary>
    /// Open interval overlap between the hit span and the object's extent. With hitXPos 10 and
    /// areaRange 4 the span is 8 to 12: a unit from 11 to 13 overlaps, while one starting exactly
    /// at 12 does not.
    /// </summary>
    private bool CheckAreaInUnit(TObject tObject, float areaRange, float hitXPos)
    {
        return hitXPos - areaRange / 2 < tObject.rightXPos && hitXPos + areaRange / 2 > tObject.leftXPos;
    }


    /// <summary>
    /// Finds the nearest tower ahead of flagMan that its own camp does not ride. A non-enemy scans
    /// towers upwards and takes the first one at or right of its x. An enemy scans downwards and
    /// takes the first one at or left of its x. It returns null when no tower qualifies.
    /// </summary>
    public TowerObject GetTargetIncludingTower(TObject flagMan)
    {
        TowerObject targetTower = null;
        if(flagMan.currentCamp != TObject.CampType.Enemy)
        {
            for (int i = 0; i < towerObjects.Length; i++)
            {
                if (towerObjects[i].rider == null || towerObjects[i].rider.currentCamp != flagMan.currentCamp)
                {
                    if (flagMan.cachedTransform.position.x <= towerObjects[i].cachedTransform.position.x)
                    {
                        targetTower = towerObjects[i];
                        break;
                    }
                }
            }
        }
        else
        {
            for (int i = towerObjects.Length - 1; i >= 0; i--)
            {
                if (towerObjects[i].rider == null || towerObjects[i].rider.currentCamp != flagMan.currentCamp)
                {
                    if (flagMan.cachedTransform.position.x >= towerObjects[i].cachedTransform.position.x)
                    {
                        targetTower = towerObjects[i];
                        break;
                    }
                }
            }
        }
        return targetTower;
    }

    /// <summary>
    /// Each active flag unit is asked to choose its target tower again, for example after tower
    /// ownership changes.
    /// </summary>
    public void ReTargetFlagMan()
    {
        for (int i = 0; i < m_activeFlagUnitList.Count; ++i)
        {
            m_activeFlagUnitList[i].GetTargetTower();
        }

    }

    /// <summary>
    /// Respawns the user's equipped summon slot at the given camp, creating a unit when none is
    /// pooled.
    /// </summary>
    public void SummonUnit(BaseCampObject baseCampObject)
    {
        RespawnUnit(baseCampObject, User.myInfo.equipSlot.summonSlot);
    }
    
    /// <summary>
    /// Spawns each summon id of a Summon attribute for the owner's camp at the owner's level,
    /// spread out from the owner's position, then plays the shared summon particle there. Other
    /// action types return at once.
    /// </summary>
    public void SummonSkill(UnitObject owner, EKSkillDataWrapper.AttributeWrapper attribute)
    {
        if(attribute.actionType != EKActionType.Summon)
        {
            return;
        }

        Vector3 startPosition = owner.cachedTransform.position;

        TObject target;
        if (owner.currentCamp == TObject.CampType.Player)
            target = playerBaseCamp;
        else
            target = enemyBaseCamp;
        
        if (attribute.actionType == EKActionType.Summon)
        {
            List<int> summonId = attribute.attribute.GetSummonId(attribute.reinforcement);
            for (int k = 0; k < summonId.Count; ++k)
            {
                float targetXPos = target.cachedTransform.position.x;
                if(target.currentCamp == TObject.CampType.Player)
                {
                    // Player summons step 0.5 backwards per index and enemy summons step 0.5
                    // forwards. From an owner at x 20, a player camp places summons at 20, 19.5
                    // and 19.
                    targetXPos = startPosition.x + (k * - 0.5f);
                }
                else
                {
                    targetXPos = startPosition.x + (k * 0.5f);
                }
                RespawnUnit(target, new Unit(-1, summonId[k], owner.unitItem.level, 0, 0), targetXPos);
            }
        }

        // The particle is lifted to y 3 at the owner's x before playing. The summon sound only
        // plays when the particle exists.
        if (m_chaSummon)
        {
            startPosition.y = 3;
            SoundManager.instance.PlaySound(SoundManager.SoundType.ingame, SoundManager.ingameSoundName.friend_summon.ToString());
            m_chaSummon.transform.position = startPosition;
            m_chaSummon.Play();
        }
    }

    /// <summary>
    /// Spawns the player's hero. With isControl, the camera and UI follow it under manual control;
    /// otherwise it runs on auto.
    /// </summary>
    public UnitObject SummonPlayerHero(bool isControl = true)
    {
        UnitObject result = null;
        if (User.myInfo.heroSlot != null)
        {
            // Uses the hero slot as the Unit, so level and object id come from the slot itself.
            result = RespawnUnit(playerBaseCamp, User.myInfo.heroSlot);
            Vector3 startPosition = playerBaseCamp.cachedTransform.position;
            if (m_chaSummon)
            {
                startPosition.y = 3;
                m_chaSummon.transform.position = startPosition;
                m_chaSummon.Play();
            }
            // Hero-only setup is skipped when the respawned object is not a HeroObject. The unit
            // stays spawned but playerHero is not updated.
            if (result is HeroObject)
            {
                playerHero = (HeroObject)result;
                playerHero.ShowHeroEffect();
                if (isControl)
                {
                    CameraManObject.Instance.SetControllerHero(playerHero);
                    playerHero.SetAuto(false);

                    IngameUIManager.Instance.SetHeroHPUI(playerHero);
                }
                else
                {
                    playerHero.SetAuto(true);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Spawns the PVP opponent's hero at the enemy camp under automatic control. It returns null
    /// until PVPInit has stored m_enemy, or when that opponent has no hero slot.
    /// </summary>
    public UnitObject SummonEnemyHero()
    {
        UnitObject result = null;
        if (m_enemy != null && m_enemy.heroSlot)
        {
            result = RespawnUnit(enemyBaseCamp, m_enemy.heroSlot);
            Vector3 startPosition = enemyBaseCamp.cachedTransform.position;
            if (m_chaSummon)
            {
                startPosition.y = 3;
                m_chaSummon.transform.position = startPosition;
                m_chaSummon.Play();
            }
            if (result is HeroObject)
            {
                emenyHero = (HeroObject)result;
                emenyHero.ShowHeroEffect();
                emenyHero.SetAuto(true);
            }

        }
        return result;
    }

    /// <summary>
    /// Spawns the helper units into play, up to 3, at the player's front unit or, when there is
    /// none, at the given camp. The summon particle plays there first. Ids and levels follow the
    /// same two helper slot forms that Init pooled.
    /// </summary>
    public void AppearFriend(BaseCampObject baseCampObject)
    {
        if (User.myInfo.equipSlot.helperSlot == null)
        {
            return;
        }
        Vector3 startPosition = Vector3.zero;
        if (m_firstPlayerUnit != null)
        {
            startPosition = m_firstPlayerUnit.cachedTransform.position;
        }
        else
        {
            startPosition = baseCampObject.cachedTransform.position;
        }

        if (m_chaSummon)
        {
            startPosition.y = 3;
            m_chaSummon.transform.position = startPosition;
            m_chaSummon.Play();
        }
        int unitCnt = 0;
        if (User.myInfo.equipSlot.helperSlot is ProductData)
        {
            ProductData productData = (ProductData)User.myInfo.equipSlot.helperSlot;
            int[] baseFriendIds = null;
            string[] friends = productData.data.Split('/');
            if (friends != null)
            {
                baseFriendIds = new int[friends.Length];
                for (int i = 0; i < baseFriendIds.Length; ++i)
                {
                    baseFriendIds[i] = int.Parse(friends[i]);
                }
            }
            if (baseFriendIds != null)
            {
                for (int i = 0; i < baseFriendIds.Length && unitCnt < 3; ++unitCnt, i++)
                {
                    float offsetXPos = baseCampObject.cachedTransform.position.x;
                    if (baseCampObject.currentCamp == TObject.CampType.Player)
                    {
                        // Each helper steps one unit away from the start position: backwards for
                        // the player camp, forwards otherwise. From x 30 the player camp gets 30,
                        // 29 and 28.
                        offsetXPos = startPosition.x + (unitCnt * -1);
                    }
                    else
                    {
                        offsetXPos = startPosition.x + (unitCnt);
                    }
                    RespawnUnit(baseCampObject, new Unit(-1, baseFriendIds[i], User.myInfo.level, 0, 0), offsetXPos);
                }
            }
            
        }
        else if (User.myInfo.equipSlot.helperSlot is User.FriendInfo)
        {
            User.FriendInfo friendInfo = (User.FriendInfo)User.myInfo.equipSlot.helperSlot;
            for (int i = 0; i < friendInfo.equipSlot.unitSlots.Length && unitCnt < 3; ++i)
            {
                if (friendInfo.equipSlot.unitSlots[i])
                {
                    float offsetXPos = baseCampObject.cachedTransform.position.x;
                    if (baseCampObject.currentCamp == TObject.CampType.Player)
                    {
                        offsetXPos = startPosition.x + (unitCnt * -1);
                    }
                    else
                    {
                        offsetXPos = startPosition.x + (unitCnt);
                    }
                    // Friend helpers keep the friend's unit levels, while ProductData helpers use
                    // the player's level.
                    RespawnUnit(baseCampObject, new Unit(-1, friendInfo.equipSlot.unitSlots[i].objectID, friendInfo.equipSlot.unitSlots[i].level, 0, 0), offsetXPos);
                    unitCnt++;
                }
            }
        }
    }

    /// <summary>
    /// Starts a wind storm against the given camp after a short delay. The screen effect is turned
    /// on only when no storm is showing yet.
    /// </summary>
    public void ShowWindStorm(TObject.CampType targetType)
    {
        if (null == playerWindStorm && null == enemyWindStorm)
        {
            CameraManObject.Instance.ShowScreenEffect(EffectType.WindStorm);
        }

        if (targetType == TObject.CampType.Player)
        {
            // Stopping the named coroutine before starting it again restarts the 0.4 s delay, so
            // repeated calls for the same camp do not stack.
            StopCoroutine("DelayShowWindStorm_Player");
            StartCoroutine("DelayShowWindStorm_Player");
        }
        else
        {
            StopCoroutine("DelayShowWindStorm_Enemy");
            StartCoroutine("DelayShowWindStorm_Enemy");
        }
    }

    /// <summary>
    /// After 0.4 s, shows the first pooled wind storm that is not already in use against the Player
    /// camp. targetType is fixed to Player, so the storm is placed at the enemy camp's rightXPos at
    /// height 2 and stored in enemyWindStorm.
    /// </summary>
    IEnumerator DelayShowWindStorm_Player()
    {
        TObject.CampType targetType = TObject.CampType.Player;
        yield return new WaitForSeconds(0.4f);
        {
            Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
            if (targetType == TObject.CampType.Enemy)
            {
                targetPosition.x = m_playerBaseCamp.leftXPos;
            }
            else
            {
                targetPosition.x = m_enemyBaseCamp.rightXPos;
            }
            targetPosition.y = 2;

            // Nothing happens when no wind storm objects were pooled, or when both pooled storms
            // are in use.
            if (m_itemPool.ContainsKey((int)ItemObject.ItemType.WindStorm))
            {
                if (m_itemPool[(int)ItemObject.ItemType.WindStorm] != null)
                {
                    for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.WindStorm].Count; ++i)
                    {
                        WindStormObject windStormObject = (WindStormObject)m_itemPool[(int)ItemObject.ItemType.WindStorm][i];
                        if (windStormObject != playerWindStorm && windStormObject != enemyWindStorm)
                        {
                            windStormObject.targetType = targetType;
                            windStormObject.ShowItem(targetPosition, targetType);

                            if (targetType == TObject.CampType.Player)
                            {
                                enemyWindStorm = windStormObject;
                            }
                            else
                            {
                                playerWindStorm = windStormObject;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirror of the coroutine above with targetType fixed to Enemy. The storm is placed at the
    /// player camp's leftXPos and stored in playerWindStorm.
    /// </summary>
    IEnumerator DelayShowWindStorm_Enemy()
    {
        TObject.CampType targetType = TObject.CampType.Enemy;
        yield return new WaitForSeconds(0.4f);
        {
            Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
            if (targetType == TObject.CampType.Enemy)
            {
                targetPosition.x = m_playerBaseCamp.leftXPos;
            }
            else
            {
                targetPosition.x = m_enemyBaseCamp.rightXPos;
            }
            targetPosition.y = 2;

            if (m_itemPool.ContainsKey((int)ItemObject.ItemType.WindStorm))
            {
                if (m_itemPool[(int)ItemObject.ItemType.WindStorm] != null)
                {
                    for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.WindStorm].Count; ++i)
                    {
                        WindStormObject windStormObject = (WindStormObject)m_itemPool[(int)ItemObject.ItemType.WindStorm][i];
                        if (windStormObject != playerWindStorm && windStormObject != enemyWindStorm)
                        {
                            windStormObject.targetType = targetType;
                            windStormObject.ShowItem(targetPosition, targetType);

                            if (targetType == TObject.CampType.Player)
                            {
                                enemyWindStorm = windStormObject;
                            }
                            else
                            {
                                playerWindStorm = windStormObject;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parameterised form of the two camp-specific coroutines. ShowWindStorm starts the
    /// camp-specific versions by name instead of this one.
    /// </summary>
    IEnumerator DelayShowWindStorm(TObject.CampType targetType)
    {
        yield return new WaitForSeconds(0.4f);
        {
            Vector3 targetPosition = m_playerBaseCamp.cachedTransform.position;
            if (targetType == TObject.CampType.Enemy)
            {
                targetPosition.x = m_playerBaseCamp.leftXPos;
            }
            else
            {
                targetPosition.x = m_enemyBaseCamp.rightXPos;
            }
            targetPosition.y = 2;

            if (m_itemPool.ContainsKey((int)ItemObject.ItemType.WindStorm))
            {
                if (m_itemPool[(int)ItemObject.ItemType.WindStorm] != null)
                {
                    for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.WindStorm].Count; ++i)
                    {
                        WindStormObject windStormObject = (WindStormObject)m_itemPool[(int)ItemObject.ItemType.WindStorm][i];
                        if(windStormObject != playerWindStorm && windStormObject != enemyWindStorm)
                        {
                            windStormObject.targetType = targetType;
                            windStormObject.ShowItem(targetPosition, targetType);

                            if (targetType == TObject.CampType.Player)
                            {
                                enemyWindStorm = windStormObject;
                            }
                            else
                            {
                                playerWindStorm = windStormObject;
                            }

                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the storm aimed at targetType, using the crossed fields: Enemy clears playerWindStorm
    /// and Player clears enemyWindStorm. The screen effect is removed once both fields are null.
    /// </summary>
    public void HideWindStorm(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Enemy && (null != playerWindStorm))
        {
            playerWindStorm.HideItem();
            playerWindStorm = null;
        }
        else if (targetType == TObject.CampType.Player && null != enemyWindStorm)
        {
            enemyWindStorm.HideItem();
            enemyWindStorm = null;
        }

        if (null == playerWindStorm && null == enemyWindStorm)
        {
            CameraManObject.Instance.HideScreenEffect(EffectType.WindStorm);
        }
    }

    /// <summary>
    /// Aims a fire ball volley at what targetType's camp faces first, which may be a base camp. The
    /// coroutine is chosen by the target's own camp, so a volley against each camp can run at the
    /// same time.
    /// </summary>
    public void ShowFireBall(TObject.CampType targetType = TObject.CampType.Player)
    {
        TObject target = GetFirstEnemyUnit(targetType);
        if (target)
        {
            Vector3 startPosition = target.transform.position;
            startPosition.y = 2;

            if (target.currentCamp == TObject.CampType.Player)
            {
                StopCoroutine("StartFireBallEffect_Player");
                StartCoroutine("StartFireBallEffect_Player", target);
            }
            else
            {
                StopCoroutine("StartFireBallEffect_Enemy");
                StartCoroutine("StartFireBallEffect_Enemy", target);
            }
        }
    }


    /// <summary>
    /// Waits 0.1 s, then launches up to 5 hidden fire balls 0.2 s apart, stepping 1.2 units along
    /// the lane. Against an enemy target at x 50 the shots start at 49 and continue at 50.2, 51.4,
    /// 52.6 and 53.8. Against a player target they go the other way.
    /// </summary>
    IEnumerator StartFireBallEffect_Player(TObject target)
    {
        Vector3 startPosition = target.transform.position;
        startPosition.y = 2;

        int offsetDir = target.currentCamp == TObject.CampType.Player ? -1 : 1;
        startPosition.x += (-1 * offsetDir);

        if (m_itemPool.ContainsKey((int)ItemObject.ItemType.FireBall))
        {
            if (m_itemPool[(int)ItemObject.ItemType.FireBall] != null)
            {
                yield return new WaitForSeconds(0.1f);
                int showCount = 0;
                for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.FireBall].Count; ++i)
                {
                    if (m_itemPool[(int)ItemObject.ItemType.FireBall][i] is FireBallItemObject)
                    {
                        if (!m_itemPool[(int)ItemObject.ItemType.FireBall][i].isShow)
                        {
                            ((FireBallItemObject)m_itemPool[(int)ItemObject.ItemType.FireBall][i]).ShowItem(target, startPosition);
                            showCount++;
                            startPosition.x += (1.2f * offsetDir);
                            if (showCount >= 5)
                                break;

                            yield return new WaitForSeconds(0.2f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same volley as StartFireBallEffect_Player. A separate coroutine name lets ShowFireBall
    /// restart one camp's volley without stopping the other's.
    /// </summary>
    IEnumerator StartFireBallEffect_Enemy(TObject target)
    {
        Vector3 startPosition = target.transform.position;
        startPosition.y = 2;

        int offsetDir = target.currentCamp == TObject.CampType.Player ? -1 : 1;
        startPosition.x += (-1 * offsetDir);

        if (m_itemPool.ContainsKey((int)ItemObject.ItemType.FireBall))
        {
            if (m_itemPool[(int)ItemObject.ItemType.FireBall] != null)
            {
                yield return new WaitForSeconds(0.1f);
                int showCount = 0;
                for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.FireBall].Count; ++i)
                {
                    if (m_itemPool[(int)ItemObject.ItemType.FireBall][i] is FireBallItemObject)
                    {
                        if (!m_itemPool[(int)ItemObject.ItemType.FireBall][i].isShow)
                        {
                            ((FireBallItemObject)m_itemPool[(int)ItemObject.ItemType.FireBall][i]).ShowItem(target, startPosition);
                            showCount++;
                            startPosition.x += (1.2f * offsetDir);
                            if (showCount >= 5)
                                break;

                            yield return new WaitForSeconds(0.2f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Variant that launches every pooled fire ball 0.2 s apart without checking isShow and without
    /// a cap of 5.
    /// </summary>
    IEnumerator StartFireBallEffect(TObject target)
    {
        Vector3 startPosition = target.transform.position;
        startPosition.y = 2;

        int offsetDir = target.currentCamp == TObject.CampType.Player ? -1 : 1;
        startPosition.x += (-1 * offsetDir);

        if (m_itemPool.ContainsKey((int)ItemObject.ItemType.FireBall))
        {
            if (m_itemPool[(int)ItemObject.ItemType.FireBall] != null)
            {
                yield return new WaitForSeconds(0.1f);
                for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.FireBall].Count; ++i)
                {
                    if (m_itemPool[(int)ItemObject.ItemType.FireBall][i] is FireBallItemObject)
                    {
                        ((FireBallItemObject)m_itemPool[(int)ItemObject.ItemType.FireBall][i]).ShowItem(target, startPosition);
                    }
                    startPosition.x += (1.2f * offsetDir);
                    yield return new WaitForSeconds(0.2f);

                }
            }
        }
    }

    /// <summary>
    /// Launches the first hidden nuclear object from the camera's nuclearAppearRoot. Every object
    /// already showing ahead of it adds 20 to the start height and 1 s to downTime. With two
    /// already showing, the third starts 40 higher with downTime 3.5. Only one is launched per
    /// call.
    /// </summary>
    public void ShowNuclear()
    {
        if (m_itemPool.ContainsKey((int)ItemObject.ItemType.Nuclear))
        {
            if (m_itemPool[(int)ItemObject.ItemType.Nuclear] != null)
            {
                Vector3 startPosition = CameraManObject.Instance.nuclearAppearRoot.position;
                float downTime = 1.5f;
                for (int i = 0; i < m_itemPool[(int)ItemObject.ItemType.Nuclear].Count; ++i)
                {
                    if (!m_itemPool[(int)ItemObject.ItemType.Nuclear][i].isShow)
                    {
                        ((NuclearItemObject)m_itemPool[(int)ItemObject.ItemType.Nuclear][i]).downTime = downTime;
                        m_itemPool[(int)ItemObject.ItemType.Nuclear][i].ShowItem(startPosition);
                        break;
                    }
                    else
                    {
                        startPosition.y += 20;
                        downTime++;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Hits a random 80 percent of all active units. With 7 units, floor(5.6) gives the first 5
    /// shuffled entries. Summons among those 5 are skipped and not replaced, so fewer units may
    /// actually be hit.
    /// </summary>
    public void HitNuclear()
    {
        IngameUIManager.Instance.ScreenFadeEffect(2f, 1f, true);
        
        // ToArray copies both lists, so units leaving the active lists during their HitNuclear
        // call do not disturb this loop.
        UnitObject[] units = Util.ArrayConcat(m_activePlayerUnitList.ToArray(), m_activeEnemyUnitList.ToArray());

        units = Util.Shuffle(units);

        int count = Mathf.FloorToInt(units.Length * 0.8f);
        for (int i = 0; i < count; ++i)
        {
            if (!(units[i] is SummonUnitObject))
            {
                units[i].HitNuclear();
            }
        }
    }

    /// <summary>
    /// Applies the attack aura to every active unit of the chosen camp except summons.
    /// </summary>
    public void ShowAttackAura(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                if (!(m_activePlayerUnitList[i] is SummonUnitObject))
                {
                    m_activePlayerUnitList[i].ApplyStatus("AttackAura", attackAura);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                if (!(m_activeEnemyUnitList[i] is SummonUnitObject))
                {
                    m_activeEnemyUnitList[i].ApplyStatus("AttackAura", attackAura);
                }
            }
        }
    }

    /// <summary>
    /// Removes the Atkup status keyed AttackAura from every active unit of the camp, summons
    /// included, even though they never received it.
    /// </summary>
    public void HideAttackAura(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                m_activePlayerUnitList[i].RemoveStatus(EKUnitStatusType.Atkup, "AttackAura");
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                m_activeEnemyUnitList[i].RemoveStatus(EKUnitStatusType.Atkup, "AttackAura");
            }
        }
    }

    /// <summary>
    /// Applies the defense aura to every non-summon active unit of the chosen camp.
    /// </summary>
    public void ShowDefenceAura(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                if (!(m_activePlayerUnitList[i] is SummonUnitObject))
                {
                    m_activePlayerUnitList[i].ApplyStatus("DefenseAura", defenseAura);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                if (!(m_activeEnemyUnitList[i] is SummonUnitObject))
                {
                    m_activeEnemyUnitList[i].ApplyStatus("DefenseAura", defenseAura);
                }
            }
        }
    }

    /// <summary>
    /// Removes the ReduceDamage status keyed DefenseAura from every active unit of the camp.
    /// </summary>
    public void HideDefenceAura(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                m_activePlayerUnitList[i].RemoveStatus(EKUnitStatusType.ReduceDamage, "DefenseAura");
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                m_activeEnemyUnitList[i].RemoveStatus(EKUnitStatusType.ReduceDamage, "DefenseAura");
            }
        }
    }

    /// <summary>
    /// Unlike the auras, the blizzard reaches summons too. Every active unit of the chosen camp
    /// gets it.
    /// </summary>
    public void ShowBlizzard(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                m_activePlayerUnitList[i].ApplyStatus("Blizzard", blizzard);
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                m_activeEnemyUnitList[i].ApplyStatus("Blizzard", blizzard);
            }
        }
    }

    /// <summary>
    /// Removes the Cold status keyed Blizzard from every active unit of the camp.
    /// </summary>
    public void HideBlizzard(TObject.CampType targetType)
    {
        if (targetType == TObject.CampType.Player)
        {
            for (int i = 0; i < m_activePlayerUnitList.Count; ++i)
            {
                m_activePlayerUnitList[i].RemoveStatus(EKUnitStatusType.Cold, "Blizzard");
            }
        }
        else
        {
            for (int i = 0; i < m_activeEnemyUnitList.Count; ++i)
            {
                m_activeEnemyUnitList[i].RemoveStatus(EKUnitStatusType.Cold, "Blizzard");
            }
        }
    }

    /// <summary>
    /// An entry in the bulletGuideLines list, pairing an id and a description with a curve. The
    /// Serializable attribute lets Unity serialize it inside that public list.
    /// </summary>
    [System.Serializable]
    public class BulletGuidLineInfo
    {
        public int id = -1;
        public string desc = string.Empty;
        public AnimationCurve bulletGuideLine = new AnimationCurve();

        /// <summary>
        /// Calling this without a curve leaves bulletGuideLine null, replacing the empty curve from
        /// the field initializer.
        /// </summary>
        public BulletGuidLineInfo(int id = -1, string desc = "", AnimationCurve bulletGuideLine = null)
        {
            this.id = id;
            this.desc = desc;
            this.bulletGuideLine = bulletGuideLine;
        }
    }

    /// <summary>
    /// The PVP opponent, set at the end of PVPInit and read by SummonEnemyHero. Clear does not
    /// reset it.
    /// </summary>
    private User.FriendInfo m_enemy;
}
