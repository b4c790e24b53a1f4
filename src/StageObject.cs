/*
 * Draws one stage marker on the world map and handles taps on it. _Init builds the child objects
 * once: bonus mark, score, hero reward, speed reward and, for stage ids divisible by 5, a row of
 * digit sprites. Refresh calls _Init first, so it works even before Start. It then reads the
 * stage's StageData, picks the marker texture from lock state and victory condition, and places
 * and fills the children. Stages missing from StageTable are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StageObject : StageObjectBase {
    SpriteRenderer m_rendererObj;
    bool m_isLock;
    /// <summary>
    /// Pairs a digit sprite with the digit it shows; used only while the number label is being
    /// built.
    /// </summary>
    struct NumInfo {
        public SpriteRenderer spriteRenderer;
        public int num;
    }
    /// <summary>
    /// Filled lowest digit first during _Init and cleared once the sprites are handed to the align
    /// tool.
    /// </summary>
    List<NumInfo> numList = new List<NumInfo>();
    StageScore m_stageScore;
    StageHeroReward m_stageHeroReward;
    StageSpeedReward m_stageSpeedReward;
    AlignTools m_labelAlign;

    void Start() {
        _Init();
    }

    /// <summary>
    /// Guards _Init so that both Start and Refresh can call it without creating the children twice.
    /// </summary>
    bool mInited = false;
    void _Init() {
        if(!mInited) {
            m_rendererObj = GetComponent<SpriteRenderer>();

            if (m_rendererMark == null) {
                GameObject markObj = (GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "WorldMap/EmptySprite"));
                markObj.transform.parent = cachedTransform;
                markObj.transform.localPosition = new Vector3(0f, -0.42f, 0f);
                markObj.transform.localScale = Vector3.one;
                m_rendererMark = markObj.GetComponent<SpriteRenderer>();
                m_rendererMark.sortingLayerName = "StageObj";
                m_rendererMark.sortingOrder = 3;
            }

            if (m_stageScore == null) {
                GameObject go = (GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "WorldMap/StageScore"));
                go.transform.parent = cachedTransform;
                go.transform.localPosition = new Vector3(0f, -0.45f, 0f);
                go.transform.localScale = Vector3.one;
                m_stageScore = go.GetComponent<StageScore>();
            }

            if(m_stageHeroReward == null) {
            	GameObject go = (GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "WorldMap/HeroReward"));
                go.transform.parent = cachedTransform;
                go.transform.localPosition = new Vector3(0f, 0.65f, 0f);
                go.transform.localScale = Vector3.one;
                m_stageHeroReward = go.GetComponent<StageHeroReward>();
            }

            if (m_stageSpeedReward == null) {
                GameObject go = (GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "WorldMap/SpeedReawrd"));
                go.transform.parent = cachedTransform;
                go.transform.localPosition = new Vector3(0f, 1.38f, 0f);
                go.transform.localScale = Vector3.one;
                m_stageSpeedReward = go.GetComponent<StageSpeedReward>();
            }

            // Only stage ids divisible by 5 get a numeric label, laid out by the align object with
            // no margin and centred.
            if(stageId % 5 == 0 && m_labelAlign == null) {
                GameObject alignObj = new GameObject("align");
                alignObj.transform.parent = cachedTransform;
                alignObj.transform.localPosition = Vector3.zero;
                alignObj.transform.localScale = Vector3.one;
                m_labelAlign = alignObj.AddComponent<AlignTools>();
                m_labelAlign.margin = 0f;
                m_labelAlign.defaultAlign = AlignTools.Align.Center;

                int remainNum = stageId;
                int order = 4;
                // Peels off digits from the lowest, so stageId 125 yields 5, 2, 1 with sorting
                // orders 4, 5, 6. A stageId of 0 still yields one "0" digit, because the loop runs
                // while remainNum is 0 and then sets it to -1.
                while (remainNum >= 0) {
                    int num = remainNum % 10;
                    GameObject go = (GameObject)Instantiate(ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab, "WorldMap/EmptySprite"));
                    go.transform.parent = m_labelAlign.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    SpriteRenderer spriteRenderer = go.GetComponent<SpriteRenderer>();
                    spriteRenderer.sortingLayerName = "StageObj";
                    spriteRenderer.sortingOrder = order++;

                    NumInfo numInfo = new NumInfo();
                    numInfo.spriteRenderer = spriteRenderer;
                    numInfo.num = num;

                    Texture2D numTex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, string.Format("WorldMap/number_stage_{0}", num));
                    spriteRenderer.sprite = Sprite.Create(numTex, new Rect(0f, 0f, numTex.width, numTex.height), new Vector2(0.5f, 0.5f));
                    numList.Add(numInfo);

                    if (remainNum >= 10) {
                        // For a non-negative value this equals integer division by 10, e.g. (125 -
                        // 5) / 10 = 12.
                        remainNum = Mathf.FloorToInt((remainNum - num) / 10.0f);
                    } else {
                        remainNum = -1;
                    }
                }

                // Walks the list backwards so the align items are added highest digit first,
                // giving 1, 2, 5 for stage 125.
                for(int i = numList.Count-1; i >= 0; --i) {
                    AlignItem alignItem = numList[i].spriteRenderer.gameObject.AddComponent<AlignItem>();
                    alignItem.Type = AlignItem.ItemType.SpriteRenderer;
                    m_labelAlign.AlignItems.Add(alignItem);
                }

                numList.Clear();
            }

            // selectPosition is taken before z is changed, so it keeps the marker's earlier z
            // while its y is lowered by 0.22.
            selectPosition = cachedTransform.position;
            selectPosition.y += -0.22f;
            // Sets depth from height, so markers higher on the map sit slightly farther back: y =
            // 3 gives z = 0.0003.
            cachedTransform.position = new Vector3(cachedTransform.position.x, cachedTransform.position.y, cachedTransform.position.y / 10000);

            mInited = true;
        }
    }

    public override void Refresh() {
        _Init();

        if (StageTable.stageDataList.ContainsKey(stageId)) {
            gameObject.SetActive(true);
            
            StageData stageData = StageTable.stageDataList[stageId];

            m_isLock = Stage.isLock(stageId, null);
            StringBuilder sb = new StringBuilder();
            // Locked stages get purple (id divisible by 5) or gray with no suffix. Unlocked ones
            // get red or blue, plus "_tower" for Capture or "_time" for Endure. An unlocked
            // Capture stage 10 thus loads "WorldMap/stage_red_tower".
            sb.Append("WorldMap/stage");
            if(m_isLock) {
                if(stageId%5 == 0) {
                    sb.Append("_purple");
                }
                else {
                    sb.Append("_gray");
                }
            }    
            else {
                if(stageId%5 == 0) {
                    sb.Append("_red");
                }
                else {
                    sb.Append("_blue");
                }

                if (stageData.vConditionType == StageData.VConditionType.Capture) {
                    sb.Append("_tower");
                } else if (stageData.vConditionType == StageData.VConditionType.Endure) {
                    sb.Append("_time");
                }
            }

            if (m_labelAlign != null) {
                m_labelAlign.SetAllign();
            }
            
            Texture2D tex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, sb.ToString());
            m_rendererObj.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            // The bonus mark shows when the stage has an NPC unit and its id is not in
            // gmSuccessStageIds. The score then moves down to -0.7; otherwise it returns to the
            // -0.45 used at creation.
            if (stageData.appearNpcUnit > 0 && !User.myInfo.stage.gmSuccessStageIds.Contains(stageData.stageID)) {
                m_rendererMark.gameObject.SetActive(true);

                Texture2D markTex = ResourcesManager.LoadAsset<Texture2D>(AssetManager.AssetBundleType.Texture, "WorldMap/map_bonus");
                m_rendererMark.sprite = Sprite.Create(markTex, new Rect(0f, 0f, markTex.width, markTex.height), new Vector2(0.5f, 0.5f));
                m_stageScore.transform.localPosition = new Vector3(0f, -0.7f, 0f);
            }
            else {
                m_rendererMark.gameObject.SetActive(false);
                m_stageScore.transform.localPosition = new Vector3(0f, -0.45f, 0f);
            }

            // The score row is visible only for stage ids below 1100, but its UI is refreshed
            // either way.
            m_stageScore.gameObject.SetActive(stageId < 1100);
            m_stageScore.RefreshUI(User.myInfo.stage.GetScore(stageId));

            // When SetStageData on the hero reward returns true, the speed reward stays above it
            // at 1.38; otherwise it takes the hero reward's 0.65 slot.
            if(m_stageHeroReward.SetStageData(stageData)) {
                m_stageSpeedReward.transform.localPosition = new Vector3(0f, 1.38f, 0f);
            }
            else {
                m_stageSpeedReward.transform.localPosition = new Vector3(0f, 0.65f, 0f);
                
            }
            m_stageSpeedReward.SetStageData(stageData);
        }
        else {
            gameObject.SetActive(false);
        }
    }

    public override void TouchEnd() {
        // Pans the map to the stored tap position, then sends StageSelect with this stage's id as
        // the only argument.
        WorldMapScript.Instance.MovePosition(selectPosition);
        UIMessageManager.SendUIMessage(UIMessageID.StageSelect, new object[] { stageId });
    }
}
