/*
 * Builds a stage's scenery from a StageData. Awake finds or creates four child containers
 * (Background, Sky, nearObj, farObj) and publishes the component through a static Instance. The
 * LoadMapData coroutine picks per-map settings from a switch: camera background color, an optional
 * particle overlay, and sky, sun, cloud, submarine, near, far and map-object variants. It then
 * loads background sprites and lays them end to end, and uses their total width to size and place
 * the sky and the moving decorations. Work is spread over frames with yields, so the caller must
 * run it as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Returns whichever MapManager ran Awake most recently, or null before any Awake and after any
    /// instance is destroyed.
    /// </summary>
    public static MapManager Instance
    {
        get
        {
            return s_instance;
        }
    }
    private static MapManager s_instance = null;
    
    /// <summary>
    /// Container that the stage sprites and the optional map object are parented to.
    /// </summary>
    private Transform m_backGround = null;
    /// <summary>
    /// Container for the sky plane, the sun, and the clouds or submarines.
    /// </summary>
    private Transform m_sky = null;
    /// <summary>
    /// Set on the first LoadMapData call and never cleared here, so later calls on the same
    /// component do nothing.
    /// </summary>
    private bool m_isLoad = false;

    /// <summary>
    /// Subtracted from Y when a Background container has to be created, so it sits 0.9 units below
    /// the origin.
    /// </summary>
    private float defaultBottomMargin = 0.9f;

    public Transform nearObj { get; private set; }
    public Transform farObj { get; private set; }
    /// <summary>
    /// Each container is looked up by its exact child name and created only when missing, so a
    /// scene can supply its own with preset transforms. Positions are set after parenting, which
    /// makes them world positions.
    /// </summary>
    void Awake()
    {
        s_instance = this;
        m_backGround = transform.Find("Background");
        if (m_backGround == null)
        {
            m_backGround = new GameObject("Background").transform;
            m_backGround.parent = transform;
            m_backGround.localScale = Vector3.one;
            m_backGround.position = new Vector3(0, -defaultBottomMargin, 150);
        }
        m_sky = transform.Find("Sky");
        if (m_sky == null)
        {
            m_sky = new GameObject("Sky").transform;
            m_sky.parent = transform;
            m_sky.localScale = Vector3.one;
            m_sky.position = new Vector3(0, 4, 160);
        }

        nearObj = transform.Find("nearObj");
        if(nearObj == null)
        {
            nearObj = new GameObject("nearObj").transform;
            nearObj.parent = transform;
            nearObj.localScale = Vector3.one;
            nearObj.position = Vector3.zero;
        }

        farObj = transform.Find("farObj");
        if (farObj == null)
        {
            farObj = new GameObject("farObj").transform;
            farObj.parent = transform;
            farObj.localScale = Vector3.one;
            farObj.position = Vector3.zero;
        }
    }

    void OnDestroy()
    {
        // Clears the static reference even if another MapManager set it later.
        s_instance = null;
    }

     
    /// <summary>
    /// Runs once per component, guarded by m_isLoad. The -1 defaults for the submarine, near, far
    /// and map-object variants mean "none", and a case enables one by giving it a value of 0 or
    /// more. Sky, cloud and sun default to 0, so any mapType with no case, including negatives,
    /// still gets sky 0, clouds and a sun, and keeps the current background color.
    /// </summary>
    public IEnumerator LoadMapData(StageData stageData)
    {
        if (m_isLoad == false)
        {
            m_isLoad = true;

            List<Sprite> mapSprites = new List<Sprite>();
            int skyType = 0;
            int cloudType = 0;
            int sunType = 0;
            int submarinType = -1;
            int nearMapType = -1;
            int farMapType = -1;
            int mapObjType = -1;
            // Values above 400 are capped, so every one of them takes the 400 branch and uses the
            // asset bundle and folder for 400.
            int mapType = Mathf.Min(stageData.mapType, 400);
            // When the synopsis is showing, map 10 is used whatever the stage asks for. This also
            // changes the bundle and the "Stage10" texture path used below.
            if(Synopsys.showSynopsys)
            {
                mapType = 10;
            }
            switch (mapType)
            {
                case 0:
                    {
						// The overlay is parented to the in-game camera, so it follows the view
						// rather than the map.
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/stage_dust");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
                        stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
                        stageInstance.transform.localPosition = new Vector3(0, 1.2f, -0.4f);
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(134.0f / 255.0f, 165.0f / 255.0f, 168.0f / 255.0f, 1.0f);
                        skyType = 0;
                        sunType = 0;
                        cloudType = 0;
                    }
                    break;
                case 1:
                case 2:
                case 3:
                case 5:
                    skyType = 1;
                    sunType = 0;
                    cloudType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(133.0f/255.0f, 223.0f/255.0f, 249.0f/255.0f, 1.0f);
                    break;
                // Sun and clouds are switched off here so the submarine branch below is reached.
                // Clouds take priority over submarines when both are set.
                case 4:
                    skyType = 2;
                    sunType = -1;
                    cloudType = -1;
                    submarinType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(18.0f/255.0f, 141.0f/255.0f, 236.0f/255.0f, 1.0f);
                    break;
                case 6:
                    skyType = 3;
                    sunType = 1;
                    cloudType = 1;
                        CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(3.0f/255.0f, 26.0f/255.0f, 41.0f/255.0f, 1.0f);
                    break;
                case 7:
                    skyType = 4;
                    sunType = -1;
                    cloudType = -1;
                    submarinType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(8.0f/255.0f, 67.0f/255.0f, 159.0f/255.0f, 1.0f);
                    break;
                case 8:
                    skyType = 1;
                    sunType = 0;
                    cloudType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(133.0f/255.0f, 223.0f/255.0f, 249.0f/255.0f, 1.0f);
                    break;
                case 9:
                    skyType = 6;
                    sunType = 0;
                    cloudType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(162.0f/255.0f, 183.0f/255.0f, 199.0f/255.0f, 1.0f);
                    break;
				case 10:
					{
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/stage_dust");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
						stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
						stageInstance.transform.localPosition = new Vector3(0, 1.2f, -0.4f);
						skyType = 5;
						sunType = -1;
						cloudType = -1;
						nearMapType = 0;
						farMapType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(1.0f/255.0f, 12.0f/255.0f, 26.0f/255.0f, 1.0f);
					}
					break;
					case 11:
					{
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/stage_dust");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
						stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
						stageInstance.transform.localPosition = new Vector3(0, 1.2f, -0.4f);
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(135.0f / 255.0f, 166.0f / 255.0f, 169.0f / 255.0f, 1.0f);
						skyType = 0;
						sunType = 0;
						cloudType = 0;
					}
					break;
				case 12:
					{
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/effect_snow");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
						stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
						stageInstance.transform.localPosition = new Vector3(0, 3.2f, -0.4f);
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(138.0f / 255.0f, 224.0f / 255.0f, 249.0f / 255.0f, 1.0f);
						skyType = 1;
						sunType = 0;
						cloudType = 0;
					}
					break;
				case 13:
					{
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/effect_snow");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
						stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
						stageInstance.transform.localPosition = new Vector3(0, 3.2f, -0.4f);
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(122.0f / 255.0f, 159.0f / 255.0f, 188.0f / 255.0f, 1.0f);
						skyType = 8;
						sunType = 0;
						cloudType = 0;
					}
					break;
				case 14:
					skyType = 5;
					sunType = 1;
					cloudType = 1;
					farMapType = 0;
					CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(1.0f / 255.0f, 12.0f / 255.0f, 26.0f / 255.0f, 1.0f);
					break;
					case 15:
					{
						GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/effect_snow");
						GameObject stageInstance = GameObject.Instantiate(stageOverlay);
						stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
						stageInstance.transform.localPosition = new Vector3(0, 3.2f, -0.4f);
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(122.0f / 255.0f, 159.0f / 255.0f, 188.0f / 255.0f, 1.0f);
						skyType = 8;
						sunType = 0;
						cloudType = 0;
					}
					break;
					case 16:
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(138.0f / 255.0f, 224.0f / 255.0f, 249.0f / 255.0f, 1.0f);
						skyType = 1;
						sunType = 0;
						cloudType = 0;
					break;
					case 17:
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(122.0f / 255.0f, 159.0f / 255.0f, 188.0f / 255.0f, 1.0f);
						skyType = 8;
						sunType = 0;
						cloudType = 0;
					break;
					case 18:
						skyType = 5;
						sunType = 1;
						cloudType = 1;
						farMapType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(1.0f / 255.0f, 12.0f / 255.0f, 26.0f / 255.0f, 1.0f);
					break;

					case 19:
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(75.0f / 255.0f, 178.0f / 255.0f, 180.0f / 255.0f, 1.0f);
						skyType = 9;
						sunType = 0;
						cloudType = 0;
						break;
					case 20:
						{
							GameObject stageOverlay = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Particle_ParticleSystem, "ParticleSystem/effect_snow");
							GameObject stageInstance = GameObject.Instantiate(stageOverlay);
							stageInstance.transform.parent = CameraManObject.Instance.ingameCamera.transform;
							stageInstance.transform.localPosition = new Vector3(0, 3.2f, -0.4f);
							CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(122.0f / 255.0f, 159.0f / 255.0f, 188.0f / 255.0f, 1.0f);
							skyType = 8;
							sunType = 0;
							cloudType = 0;
						}
					break;
                case 100:
                        skyType = 6;
                        sunType = 0;
                        cloudType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(162.0f / 255.0f, 183.0f / 255.0f, 199.0f / 255.0f, 1.0f);
                        break;
				case 101:
					skyType = 7;
					sunType = -1;
					cloudType = -1;
					nearMapType = 1;
					farMapType = 1;
					CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
					break;
				// Only this case sets a map object. It has no near or far prefab and has clouds
				// but no sun.
				case 400:
					{
						skyType = 5;
						sunType = -1;
						cloudType = 1;
						nearMapType = -1;
						farMapType = -1;
						mapObjType = 0;
						CameraManObject.Instance.ingameCamera.ScreenCamera.backgroundColor = new Color(1.0f / 255.0f, 21.0f / 255.0f, 26.0f / 255.0f, 1.0f);
					}
					break;
				default:
					break;
            }

            // Loads up to ten textures, stage0 to stage9, and stops at the first one that is
            // missing, so gaps end the sequence. The bundle enum is 14 plus mapType, so mapType 3
            // reads bundle value 17 at "Stage3/stage0".
            for (int i = 0; i < 10; i++)
            {
				Texture2D texture = ResourcesManager.LoadAsset<Texture2D>((AssetManager.AssetBundleType)(14 + mapType), string.Format("Stage{0}/stage{1}", mapType, i));
                if (texture == null)
                {
                    break;
                }
                // The pivot is Vector2.zero (bottom-left), so each sprite's local X is its left
                // edge and sprites can be butted together by adding widths.
                Sprite newSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                // Yields one frame per texture so loading does not stall a single frame.
                yield return 0;
                mapSprites.Add(newSprite);
            }

            // After this loop xPos is the total width of the laid-out background. For example,
            // three sprites 20 units wide give lefts at 0, 20 and 40, and xPos ends at 60.
            float xPos = 0;
            for (int i = 0; i < mapSprites.Count; i++)
            {
                GameObject stageSprite = new GameObject(string.Format("stage_{0}", i));
                SpriteRenderer newSpriteRenderer = stageSprite.AddComponent<SpriteRenderer>();
                stageSprite.transform.parent = m_backGround;
                stageSprite.transform.localPosition = new Vector3(xPos, 0, 0);
                stageSprite.transform.localScale = Vector3.one;
                newSpriteRenderer.sprite = mapSprites[i];
                // Bounds are world-space, so the width reflects the sprite's pixels-per-unit and
                // any scale inherited from the containers.
                xPos += newSpriteRenderer.bounds.size.x;
                yield return 0;
            }
            // A Unity plane primitive is 10 units across, so a local X scale of xPos/10 stretches
            // it over the whole background. For xPos 60 that is a scale of 6, centered at X 30.
            GameObject skyObject = GameObject.CreatePrimitive(PrimitiveType.Plane).gameObject;
            skyObject.transform.parent = m_sky;
            skyObject.transform.localPosition = new Vector3(xPos / 2, 2.71f, 0);
            skyObject.transform.localRotation = Quaternion.Euler(new Vector3(90, 180, 0));
            skyObject.transform.localScale = new Vector3(xPos / 10, 0.542f, 1);
            // The sky material comes from a shared folder indexed by skyType, not from the per-map
            // bundle used for the sprites.
            skyObject.GetComponent<Renderer>().material =  ResourcesManager.LoadAsset< Material>(  AssetManager.AssetBundleType.Texture_Stage, string.Format("Stage/stage_sky_{0}",skyType) );
            if(nearMapType != -1)
            {
                GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Stage, string.Format("Stage/nearMap_{0}", nearMapType));
                if (prefab != null)
                {
                    GameObject stage = GameObject.Instantiate(prefab);
                    stage.transform.parent = nearObj;
                    // Centers the prefab between the stage's start and end X and keeps the
                    // prefab's own Z depth. For start 10 and end 50 the X is 30.
                    stage.transform.position = new Vector3((stageData.endXPos - stageData.startXPos) / 2 + stageData.startXPos, 0, stage.transform.position.z);
                }
            }

            if (farMapType != -1)
            {
                GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Stage, string.Format("Stage/farMap_{0}", farMapType));
                if (prefab != null)
                {
                    GameObject stage = GameObject.Instantiate(prefab);
                    stage.transform.parent = farObj;
                    stage.transform.position = new Vector3((stageData.endXPos - stageData.startXPos) / 2 + stageData.startXPos, 0, stage.transform.position.z);
                }
            }


            if (sunType != -1)
            {
                // The sun is placed over the center of the background, 3.6 units up and at Z -1
                // inside the Sky container.
                SunObject sun = SunObject.CreateSunObject(sunType);
                sun.transform.parent = m_sky;
                sun.transform.localPosition = new Vector3(xPos / 2, 3.6f, -1);
                sun.transform.localScale = Vector3.one;
            }
            if(mapObjType != -1)
            {
                GameObject prefab = ResourcesManager.LoadAsset<GameObject>(AssetManager.AssetBundleType.Prefab_Stage, string.Format("Stage/mapObj_{0}", mapObjType));
                if (prefab != null)
                {
                    GameObject stage = GameObject.Instantiate(prefab);
                    stage.transform.parent = m_backGround;
                    // The map object is centered on the background width, one unit in front of the
                    // sprites.
                    stage.transform.localPosition = new Vector3(xPos / 2, 0, -1);
                }
            }

            if (cloudType != -1)
            {
                // One cloud per 5 units of 1.5 times the width, rounded down, so xPos 60 gives
                // floor(18) = 18 clouds. A width of 0, when no sprites loaded, gives none.
                CloudObject[] cloudArray = new CloudObject[Mathf.FloorToInt(xPos * 1.5f / 5.0f)];
                for (int i = 0; i < cloudArray.Length; i++)
                {
                    cloudArray[i] = CloudObject.CreateCloudObject(cloudType);
                    cloudArray[i].transform.parent = m_sky;
                    // Clouds are spaced 5 units apart starting at -xPos/2, jittered by
                    // Util.Rand(-10,10)/10. Their heights cycle through 3.0, 4.3 and 5.6, plus
                    // Util.Rand(-5,0)/10.
                    cloudArray[i].transform.localPosition = new Vector3(i * 5 + Util.Rand(-10, 10) / 10.0f - xPos / 2, (1.3f * (i % 3) + 3.0f) + Util.Rand(-5, 0) / 10.0f, -2);
                    cloudArray[i].transform.localScale = Vector3.one;
                }
                // Every cloud is positioned before any StartMove call. Each call gets the
                // background width and a speed of Util.Rand(1,6)/10.
                for (int i = 0; i < cloudArray.Length; i++)
                {
                    cloudArray[i].StartMove(xPos, Util.Rand(1, 6) / 10.0f);
                }
            }
            else if (submarinType != -1)
            {
                // One submarine per 10 units of twice the width, rounded down, so xPos 60 gives
                // 12. They are spaced 10 apart from -xPos/2, with heights cycling through 3.0, 4.4
                // and 5.8.
                SubmarinObject[] submarinArray = new SubmarinObject[Mathf.FloorToInt(xPos * 2.0f / 10.0f)];
                for (int i = 0; i < submarinArray.Length; i++)
                {
                    submarinArray[i] = SubmarinObject.CreateSubmarinObject();
                    submarinArray[i].transform.parent = m_sky;
                    submarinArray[i].transform.localPosition = 
                        new Vector3(i * 10 + Util.Rand(-10, 10) / 10.0f - xPos / 2, (1.4f * (i % 3) + 3.0f) + Util.Rand(-5, 2) / 10.0f, -2);
                    submarinArray[i].transform.localScale = Vector3.one;
                }
                for (int i = 0; i < submarinArray.Length; i++)
                {
                    // The speed passed here is negated, unlike the cloud speed, so submarines get
                    // the opposite sign.
                    submarinArray[i].StartMove(xPos,  -Util.Rand(3, 6) / 10.0f);
                }
            }
        }
    }
}
