/*
 * Scrolls the game world. Three copies each of the sky, ground and mountain sprites sit end to end
 * and move left, and six tubes carrying gold move left at ground speed. Anything that passes
 * killPosition jumps to just behind its predecessor in its list, so the same objects loop instead
 * of being recreated. Start finds the layer containers by name and builds everything from the
 * current stage's sprites. Update scrolls the layers in the menu, ready and play states and moves
 * tubes only in play; mountains cycle through images once StartMountainCount is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one spawned tube: its root transform, the top and bottom parts that are moved apart to set
/// the gap, and its gold sprite.
/// </summary>
public class tubes
{
	public tubes(Transform baseTr, Transform TopTr, Transform DownTr, SpriteRenderer gold)
	{
		tubeBaseTr = baseTr;
		tubeTopTr = TopTr;
		tubeDownTr = DownTr;
		this.gold = gold;
	}

	public Transform tubeBaseTr { get; set; }
	public Transform tubeTopTr { get; set; }
	public Transform tubeDownTr { get; set; }
	public SpriteRenderer gold { get; set; }
}

public class SpawnController : MonoBehaviour
{
	/// <summary>
	/// The six pooled tubes in spawn order; each tube's predecessor is the one before it, and tube
	/// 0 follows the last.
	/// </summary>
	public List<tubes> tubes = new List<tubes>();

    public List<GameObject> Grounds = new List<GameObject>();
    public List<GameObject> Skys = new List<GameObject>();
    public List<GameObject> Background = new List<GameObject>();
	
    public float maxHeight;
    public float minHeight;
    public float killPosition;

    [HideInInspector]
    public Transform SkyTr;
    [HideInInspector]
    public Transform BackgroundTr;
    [HideInInspector]
    public Transform GroundTr;
    [HideInInspector]
    public Transform TubeTr;

    public float SkySpeed;
    public float CloudSpeed;
    public float TreeSpeed;
    public float MountainSpeed;
    public float GroundSpeed;

    public float rateSpawnMin;
    public float rateSpawnMax;

    /// <summary>
    /// Recycled-mountain count since the last image change, and the index into the stage's mountain
    /// images; both advance only after StartMountainCount.
    /// </summary>
    int currentMountainCount = 0;
    bool IngameStart = false;
    int currMntImageIndex = 0;

    int StageBgCount = 4;

    /// <summary>
    /// The gap between the top and bottom parts grows by a value drawn from this range, split
    /// evenly above and below.
    /// </summary>
    public float RandomTubeTopDownRangeMAX;
    public float RandomTubeTopDownRangeMIN;

	public float initTubeTop = 3.75f;
	public float initTubeDown = -2.5f;

	public int changeMountainCount = 2;


    void Start()
    {
        SkyTr = GameObject.Find("Skys").gameObject.transform;
        BackgroundTr = GameObject.Find("Background").gameObject.transform;
        GroundTr = GameObject.Find("Grounds").gameObject.transform;
        TubeTr = GameObject.Find("Tubes").gameObject.transform;
        BgInit();
    }

	public void StartMountainCount()
    {
        IngameStart = true;
    }

	public void BgChange()
	{
        // Assumes the three copies per layer that BgCreate makes; mountains go back to image 0.
        for (int i = 0; i < 3; i++)
        {
            Skys[i].GetComponent<SpriteRenderer>().sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Sky;
            Grounds[i].GetComponent<SpriteRenderer>().sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Ground;
            Background[i].GetComponent<SpriteRenderer>().sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Background[0];
        }
	}

    /// <summary>
    /// Adds copies until the list holds three, so copies already in it count. The first stays at
    /// the container's origin, and each next one starts at the previous one's x plus its rendered
    /// width. Example: width 12 gives copies at 0, 12 and 24.
    /// </summary>
    void BgCreate(List<GameObject> obj, string objName, Transform posTr, Sprite sprite, bool IsCollider)
    {
        while (obj.Count < 3)
        {
            GameObject bgClone = new GameObject();
            bgClone.name = objName;
            bgClone.transform.parent = posTr;
            bgClone.transform.localPosition = new Vector3(0, 0, 0);
            bgClone.AddComponent<SpriteRenderer>().sprite = sprite;

            // bounds.size already includes this 1.5 scale, so spacing matches the scaled width.
            bgClone.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            if (obj.Count > 0)
            {
                bgClone.transform.position = new Vector3(obj[obj.Count - 1].transform.position.x +
                                                obj[obj.Count - 1].GetComponent<SpriteRenderer>().bounds.size.x,
                                                bgClone.transform.position.y, bgClone.transform.position.z);
            }
            if (IsCollider)
            {
            }

            obj.Add(bgClone);
        }
    }

    /// <summary>
    /// Same as the single-sprite version, but uses the list's first image and takes y and z from
    /// the container.
    /// </summary>
    void BgCreate(List<GameObject> obj, string objName, Transform posTr, List<Sprite> sprite, bool IsCollider)
    {
        while (obj.Count < 3)
        {
            GameObject bgClone = new GameObject();
            bgClone.name = objName;
            bgClone.transform.parent = posTr;
            bgClone.transform.localPosition = new Vector3(0, 0, 0);
            bgClone.AddComponent<SpriteRenderer>().sprite = sprite[0];

            bgClone.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            if (obj.Count > 0)
            {
                bgClone.transform.position = new Vector3(obj[obj.Count - 1].transform.position.x +
                                                obj[obj.Count - 1].GetComponent<SpriteRenderer>().bounds.size.x,
                                                posTr.position.y, posTr.position.z);
            }
            if (IsCollider)
            {
            }

            obj.Add(bgClone);
        }
    }

    public void BgInit()
    {
        BgCreate(Skys, "Sky", SkyTr, GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Sky, false);
        BgCreate(Grounds, "Ground", GroundTr, GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Ground, true);
        BgCreate(Background, "Mountain", BackgroundTr, GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Background, false);

        TubeCreate();
    }

	public void TubeCreate()
	{
		// Builds six tubes from the Prefabs/Tube resource, which must have children named 0, 1 and
		// Gold.
		for(int i = 0; i < 6; i ++)
		{
			float heightTmp = Random.Range(minHeight, maxHeight);
			GameObject tubeClone = Instantiate(Resources.Load<GameObject>("Prefabs/Tube")) as GameObject;
			tubeClone.name = "Tube";
			SpriteRenderer tubeTopSprite = tubeClone.transform.FindChild("0").gameObject.GetComponent<SpriteRenderer>();
			SpriteRenderer tubeDownSprite = tubeClone.transform.FindChild("1").gameObject.GetComponent<SpriteRenderer>();
			SpriteRenderer gold = tubeClone.transform.FindChild("Gold").gameObject.GetComponent<SpriteRenderer>();
            tubeTopSprite.sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Tube00;
            tubeDownSprite.sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Tube01;
			tubes.Add(new tubes(tubeClone.transform, tubeTopSprite.gameObject.transform, tubeDownSprite.gameObject.transform, gold));

			// set random height difference
			float hight = Random.Range(RandomTubeTopDownRangeMIN, RandomTubeTopDownRangeMAX);
			// Half the random gap goes up and half goes down. Example: a draw of 1 puts the top at
			// 3.75 + 0.5 = 4.25 and the bottom at -2.5 - 0.5 = -3, one unit further apart than the
			// defaults.
			hight /= 2;

			// These are world positions set while the clone still sits where Instantiate put it;
			// TubeUpdate sets the same offsets as local positions.
			tubes[tubes.Count - 1].tubeTopTr.position = new Vector3(0, initTubeTop + hight);
			tubes[tubes.Count - 1].tubeDownTr.position = new Vector3(0, initTubeDown - hight);

			tubeClone.transform.parent = TubeTr;

			// The first tube starts at this spawner's x, and each later one at the previous tube's
			// x plus a random spacing between rateSpawnMin and rateSpawnMax, at a random height
			// between minHeight and maxHeight.
			if(tubes.Count == 1)
			{
                tubeClone.transform.position = new Vector3(this.transform.position.x, heightTmp, .5f); 
			}
			else
			{
                tubeClone.transform.position = new Vector3(tubes[tubes.Count - 2].tubeBaseTr.position.x + Random.Range(rateSpawnMin, rateSpawnMax), heightTmp, .5f); 
			}
		}
	}

    void GroundUpdate()
    {
        for (int i = 0; i < Grounds.Count; i++)
        {
            // A copy past killPosition jumps to the right edge of the copy before it; index 0
            // wraps to 2, so this relies on exactly three copies. Example: with copies 10 wide and
            // copy 2 at 15, copy 0 moves to 25.
            if (Grounds[i].transform.position.x < killPosition)
            {
                int num = i - 1;
                if (num < 0)
                    num = 2;
                Grounds[i].transform.position = new Vector3(Grounds[num].transform.position.x +
                                            Grounds[num].GetComponent<SpriteRenderer>().bounds.size.x,
                                            Grounds[i].transform.position.y, Grounds[i].transform.position.z);
            }
            // Moves left at GroundSpeed units per second, whether or not it was just recycled.
            Grounds[i].transform.Translate(-GroundSpeed * Time.deltaTime, 0, 0);
        }
    }
    void SkyUpdate()
    {
        for (int i = 0; i < Skys.Count; i++)
        {
            if (Skys[i].transform.position.x < killPosition)
            {
                int num = i - 1;
                if (num < 0)
                    num = 2;
                Skys[i].transform.position = new Vector3(Skys[num].transform.position.x +
                                           Skys[num].GetComponent<SpriteRenderer>().bounds.size.x,
                                           Skys[i].transform.position.y, Skys[i].transform.position.z);
            }
            Skys[i].transform.Translate(-SkySpeed * Time.deltaTime, 0, 0);
        }
    }

    void BackgroundUpdate()
    {
        for (int i = 0; i < Background.Count; i++)
        {
            if (Background[i].transform.position.x < killPosition)
            {
                int num = i - 1;
                if (num < 0)
                    num = 2;
                Background[i].transform.position = new Vector3(Background[num].transform.position.x +
                                                            Background[num].GetComponent<SpriteRenderer>().bounds.size.x,
                                            Background[i].transform.position.y, Background[i].transform.position.z);


                // Mountain images change only in play, once per recycled copy. With
                // changeMountainCount 2, recycles show images 0, 1, 2, 2, 3, 4, 4, 5 and so on:
                // even images last two recycles and odd ones last one. The index wraps from 8 to
                // 0, so the stage needs eight mountain images.
                if (IngameStart)
                {
                    currentMountainCount++;


                    if (currentMountainCount >= changeMountainCount)
                    {
                        currMntImageIndex++;
                        if (currentMountainCount >= 8)
                        {
                            currMntImageIndex = 0;
                        }
                        currentMountainCount = 0;
                    }
                    else if (currMntImageIndex % 2 == 1)
                    {
                        currMntImageIndex++;
                        if (currentMountainCount >= 8)
                        {
                            currMntImageIndex = 0;
                        }
                        currentMountainCount = 0;
                    }
                    if (8 <= currMntImageIndex)
                    {
                        currMntImageIndex = 0;
                    }

                    Background[i].gameObject.GetComponent<SpriteRenderer>().sprite = GameManager.Instance.stageBgList[GameManager.Instance.CurrentStage].Background[currMntImageIndex];

                }

            }
            Background[i].transform.Translate(-MountainSpeed * Time.deltaTime, 0, 0);
        }
    }

	void TubeUpdate()
	{
		// Tubes move at GroundSpeed, so they keep pace with the ground.
		for(int i = 0; i < tubes.Count; i ++)
		{
			// Move
			tubes[i].tubeBaseTr.Translate(-GroundSpeed * Time.deltaTime, 0, 0);

			// A recycled tube is placed after its predecessor with a fresh height, gap and
			// spacing; tube 0 follows the last tube.
			if(tubes[i].tubeBaseTr.position.x < killPosition)
			{
				int num = i - 1;
				if(num < 0)
				{
					num = tubes.Count - 1;
				}

				float heightTmp = Random.Range(minHeight, maxHeight);

				// random height difference
				float hight = Random.Range(RandomTubeTopDownRangeMIN, RandomTubeTopDownRangeMAX);
				hight /= 2;

				tubes[i].tubeTopTr.localPosition = new Vector3(0, initTubeTop + hight);
				tubes[i].tubeDownTr.localPosition = new Vector3(0, initTubeDown - hight);
				tubes[i].tubeBaseTr.position = new Vector3(tubes[num].tubeBaseTr.position.x + Random.Range(rateSpawnMin, rateSpawnMax), heightTmp, .5f);

				// Gold is shown again both by activating its object and by enabling its renderer,
				// so it comes back whichever way it was hidden.
				tubes[i].gold.gameObject.SetActive(true);
                tubes[i].gold.enabled = true;
			}
		}
	}

    void BgUpdate()
    {
        GroundUpdate();
        SkyUpdate();
        BackgroundUpdate();
    }
    void Update()
    {
        // Layers scroll in the menu, ready and play states; tubes move only in play, so they stand
        // still before a round starts.
        if (GameManager.Instance.GetCurrentState() == GameStates.INGAME ||
            GameManager.Instance.GetCurrentState() == GameStates.MAINMENU ||
            GameManager.Instance.GetCurrentState() == GameStates.READY)
        {
            BgUpdate();
        }

        if (GameManager.Instance.GetCurrentState() == GameStates.INGAME)
        {
            TubeUpdate();
        }
    }
}
