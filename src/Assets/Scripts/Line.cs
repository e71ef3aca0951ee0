/// <summary>
/// Tracks the pooled objects placed on one line of the level and drives them as a group. The
/// isVisible setter activates or deactivates the line together with its generated objects and its
/// ObjectGeneration children. ReleaseObjectsAtPool returns the generated objects to their pools,
/// and Unregister removes a single object from its list. Awake calls LineReset, which builds one
/// availability flag per spawn point and finds the checkpoint. Editor context-menu helpers fill the
/// cached child lists: sub lines, ObjectGeneration components and material managers. SwitchMaterial
/// later works through those material lists.
/// </summary>
public class Line:UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject currentGameObject;

	public UnityEngine.Transform currentTransform;

	public int height;

	public int minLevel;

	public int ID;

	/// <summary>
	/// Compared with GameMaster's level in DisappearTimeCoins, so time items hide only on the line
	/// matching the current level.
	/// </summary>
	public int level;

	public bool destroyLater;

	/// <summary>
	/// Filled by GenerateSubLines from this line's direct children.
	/// </summary>
	public System.Collections.Generic.List<Line.SubLine> subLines;

	public System.Collections.Generic.List<UnityEngine.GameObject> spawns;

	/// <summary>
	/// Index-parallel to spawns: LineReset rebuilds it with one true entry per spawn point.
	/// </summary>
	public System.Collections.Generic.List<bool> spawnsAvailability;

	/// <summary>
	/// Index-parallel to sniperSpawns and rebuilt the same way by LineReset.
	/// </summary>
	public System.Collections.Generic.List<bool> sniperSpawnsAvailability;

	public System.Collections.Generic.List<UnityEngine.GameObject> sniperSpawns;

	/// <summary>
	/// This list and the two below are filled by GenerateMaterialManagers, which sorts children by
	/// shader; SwitchMaterial then gives each list its own material.
	/// </summary>
	public System.Collections.Generic.List<MaterialManager> mainMaterialList;

	public System.Collections.Generic.List<MaterialManager> planarMaterialList;

	public System.Collections.Generic.List<MaterialManager> waterMaterialList;

	/// <summary>
	/// Filled by PopulateObjectGeneration; isVisible and ReleaseObjectsAtPool forward to each
	/// entry.
	/// </summary>
	public System.Collections.Generic.List<ObjectGeneration> objectGenerationList;

	/// <summary>
	/// Holds the main material last passed to SwitchMaterial.
	/// </summary>
	public UnityEngine.Material materialObjects;

	/// <summary>
	/// Each generated list holds objects placed on this line. isVisible toggles every list except
	/// generatedBombs, ReleaseObjectsAtPool empties them back into their pools, and Unregister
	/// removes single items.
	/// </summary>
	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedCoins = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedTimes = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedMagnets = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedBombs = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedSnipers = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedGrenadier = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedDrone = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedTaser = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedFriends = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedLetters = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedEMP = new System.Collections.Generic.List<UnityEngine.GameObject>();

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<UnityEngine.GameObject> generatedFlash = new System.Collections.Generic.List<UnityEngine.GameObject>();

	/// <summary>
	/// Starts true, so assigning true to a fresh line does nothing; only a real change reaches
	/// SetActive.
	/// </summary>
	private bool mIsVisible = true;

	/// <summary>
	/// Set by LineReset from the first Checkpoint among the children, inactive ones included; null
	/// if there is none.
	/// </summary>
	public Checkpoint checkpoint
	{
		get;
		private set;
	}
	/// <summary>
	/// Runs after Awake, so the transform cache is empty during LineReset.
	/// </summary>
	private void Start()
	{
		currentTransform=base.transform;
	}
	/// <summary>
	/// Builds the availability flags before other code reads them.
	/// </summary>
	private void Awake()
	{
		LineReset();
	}
	/// <summary>
	/// Replaces the flag lists rather than clearing them, so earlier references stop tracking this
	/// line. With 4 spawns and 2 sniper spawns you get 4 and 2 true flags. spawns and sniperSpawns
	/// must be assigned, or the foreach throws.
	/// </summary>
	public void LineReset()
	{
		spawnsAvailability=new System.Collections.Generic.List<bool>();
		sniperSpawnsAvailability=new System.Collections.Generic.List<bool>();
		foreach (UnityEngine.GameObject spawn in spawns)
		{
			spawnsAvailability.Add(true);
		}
		foreach (UnityEngine.GameObject sniperSpawn in sniperSpawns)
		{
			sniperSpawnsAvailability.Add(true);
		}
		checkpoint=base.GetComponentInChildren<Checkpoint>(true);
	}
	/// <summary>
	/// The setter does work only when the value changes. It then activates or deactivates the line
	/// and its generated objects (bombs excepted), and forwards the value to each ObjectGeneration.
	/// </summary>
	public bool isVisible
	{
		get
		{
			return mIsVisible;
		}
		set
		{
			if (mIsVisible!=value)
			{
				mIsVisible=value;
				// Lazily falls back to this component's own GameObject when none was assigned.
				if (currentGameObject==null)
				{
					currentGameObject=base.gameObject;
				}
				currentGameObject.SetActive(mIsVisible);
				for (int i=0; i<generatedCoins.Count; i++)
				{
					generatedCoins[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedTimes.Count; i++)
				{
					generatedTimes[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedSnipers.Count; i++)
				{
					generatedSnipers[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedGrenadier.Count; i++)
				{
					generatedGrenadier[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedFriends.Count; i++)
				{
					generatedFriends[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedMagnets.Count; i++)
				{
					generatedMagnets[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedLetters.Count; i++)
				{
					generatedLetters[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedDrone.Count; i++)
				{
					generatedDrone[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedTaser.Count; i++)
				{
					generatedTaser[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedEMP.Count; i++)
				{
					generatedEMP[i].SetActive(mIsVisible);
				}
				for (int i=0; i<generatedFlash.Count; i++)
				{
					generatedFlash[i].SetActive(mIsVisible);
				}
				for (int i=0; i<objectGenerationList.Count; i++)
				{
					objectGenerationList[i].isVisible=mIsVisible;
				}
			}
		}
	}
	/// <summary>
	/// Rebuilds subLines from direct children only, classifying each child by a name substring. The
	/// first match wins, in order: grass (either case), Acid_0 as water, Road or Sidewalk as road,
	/// checkpoint. So a child named "Grass_Road" counts as Grass. Children matching none of these
	/// are skipped.
	/// </summary>
	[UnityEngine.ContextMenu("Generate Sub Lines")]
	public void GenerateSubLines()
	{
		if (subLines==null)
		{
			subLines=new System.Collections.Generic.List<Line.SubLine>();
		}
		subLines.Clear();
		UnityEngine.Transform transform=base.transform;
		for (int i=0; i<transform.childCount; i++)
		{
			UnityEngine.Transform child=transform.GetChild(i);
			SubLineType subLineType=SubLineType.None;
			if (child.name.Contains("Grass")||child.name.Contains("grass"))
			{
				subLineType=SubLineType.Grass;
			}
			else
			{
				if (child.name.Contains("Acid_0"))
				{
					subLineType=SubLineType.Water;
				}
				else
				{
					if (child.name.Contains("Road")||child.name.Contains("Sidewalk"))
					{
						subLineType=SubLineType.Road;
					}
					else
					{
						if (child.name.Contains("checkpoint"))
						{
							subLineType=SubLineType.Checkpoint;
						}
					}
				}
			}
			if (subLineType!=SubLineType.None)
			{
				Line.SubLine subLine=new Line.SubLine();
				subLine.type=subLineType;
				// Stores the local offset. SubLine.position adds it to the parent's world
				// position, so parent rotation and scale are not applied.
				subLine.relativePosition=child.localPosition;
				subLine.parentTransform=transform;
				subLines.Add(subLine);
			}
		}
	}
	/// <summary>
	/// Rebuilds the list from direct children whose names contain "ObjectGeneration", keeping child
	/// order.
	/// </summary>
	[UnityEngine.ContextMenu("Populate Object Generation")]
	public void PopulateObjectGeneration()
	{
		if (objectGenerationList==null)
		{
			objectGenerationList=new System.Collections.Generic.List<ObjectGeneration>();
		}
		objectGenerationList.Clear();
		UnityEngine.Transform transform=base.transform;
		for (int i=0; i<transform.childCount; i++)
		{
			UnityEngine.Transform child=transform.GetChild(i);
			if (child.name.Contains("ObjectGeneration"))
			{
				objectGenerationList.Add(child.GetComponent<ObjectGeneration>());
			}
		}
	}
	/// <summary>
	/// Returns every generated object to its matching ObjectPoolManager pool. Bombs go through
	/// BombManager instead. The lists themselves are not cleared here. The friend arrow is
	/// deactivated once per friend box released. Finally, each ObjectGeneration releases its cars.
	/// </summary>
	public void ReleaseObjectsAtPool()
	{
		for (int i=0; i<generatedCoins.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.coinPool.Release(generatedCoins[i]);
		}
		for (int i=0; i<generatedTimes.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.timePool.Release(generatedTimes[i]);
		}
		for (int i=0; i<generatedBombs.Count; i++)
		{
			Singleton<BombManager>.Instance.RemoveBomb(generatedBombs[i]);
		}
		for (int i=0; i<generatedSnipers.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.sniperPool.Release(generatedSnipers[i]);
		}
		for (int i=0; i<generatedGrenadier.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.grenadierPool.Release(generatedGrenadier[i]);
		}
		for (int i=0; i<generatedDrone.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.droneUnitPool.Release(generatedDrone[i]);
		}
		for (int i=0; i<generatedTaser.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.taserUnitPool.Release(generatedTaser[i]);
		}
		for (int i=0; i<generatedFriends.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.fbBoxPool.Release(generatedFriends[i]);
			Singleton<UiManager>.Instance.screenGame.DeactivateFriendArrow();
		}
		for (int i=0; i<generatedMagnets.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.magnetPool.Release(generatedMagnets[i]);
		}
		for (int i=0; i<generatedEMP.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.empPool.Release(generatedEMP[i]);
		}
		for (int i=0; i<generatedFlash.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.flashPool.Release(generatedFlash[i]);
		}
		for (int i=0; i<generatedLetters.Count; i++)
		{
			Singleton<ObjectPoolManager>.Instance.letterPool.Release(generatedLetters[i]);
		}
		for (int i=0; i<objectGenerationList.Count; i++)
		{
			objectGenerationList[i].ReleaseAllCars();
		}
	}
	/// <summary>
	/// A null main material only skips the log line; it is still passed to every main material
	/// manager. Planar, main and water managers each get their own argument.
	/// </summary>
	public void SwitchMaterial(UnityEngine.Material mat,UnityEngine.Material matPlanar,UnityEngine.Material matWater)
	{
		if (mat!=null)
		{
			UnityEngine.MonoBehaviour.print("ChangeGroundMaterial:"+mat.name);
		}
		foreach (MaterialManager materialManager in planarMaterialList)
		{
			materialManager.SwitchMaterial(matPlanar);
		}
		foreach (MaterialManager materialManager in mainMaterialList)
		{
			materialManager.SwitchMaterial(mat);
		}
		foreach (MaterialManager materialManager in waterMaterialList)
		{
			materialManager.SwitchMaterial(matWater);
		}
		materialObjects=mat;
	}
	/// <summary>
	/// Finds the three shaders by name, then sorts each direct child that has a MaterialManager
	/// into the list whose shader matches its renderer's sharedMaterial. Unmatched shaders are only
	/// logged. The three lists are cleared, not created, so they must already exist.
	/// </summary>
	[UnityEngine.ContextMenu("Generate Material Managers")]
	public void GenerateMaterialManagers()
	{
		UnityEngine.Shader planarShader=UnityEngine.Shader.Find("Mobile/Diffuse with Shadow pass");
		UnityEngine.Shader mainShader=UnityEngine.Shader.Find("Mobile/Diffuse");
		UnityEngine.Shader waterShader=UnityEngine.Shader.Find("WaterWithShadow");
		planarMaterialList.Clear();
		mainMaterialList.Clear();
		waterMaterialList.Clear();
		UnityEngine.Transform transform=base.transform;
		for (int i=0; i<transform.childCount; i++)
		{
			UnityEngine.Transform child=transform.GetChild(i);
			MaterialManager component=child.GetComponent<MaterialManager>();
			if (component!=null)
			{
				// Binds the manager to the sibling MeshRenderer before its shader is read, so that
				// renderer must exist.
				component.mat=child.GetComponent<UnityEngine.MeshRenderer>();
				if (component.mat.sharedMaterial.shader==planarShader)
				{
					planarMaterialList.Add(component);
				}
				else
				{
					if (component.mat.sharedMaterial.shader==mainShader)
					{
						mainMaterialList.Add(component);
					}
					else
					{
						if (component.mat.sharedMaterial.shader==waterShader)
						{
							waterMaterialList.Add(component);
						}
						else
						{
							UnityEngine.Debug.Log(component.mat.sharedMaterial.shader);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Collects active items whose world distance to the player is at most m_range. With the
	/// default 2.1, an item 2.0 units away is collected and one 2.2 away is not. It covers coins,
	/// times, magnets, letters, flash and EMP items. Each item also needs a Collectable component
	/// with isActive set.
	/// </summary>
	public void CollectItemsInRange(float m_range=2.1f)
	{
		UnityEngine.Vector3 position=Singleton<GameMaster>.Instance.player.transform.position;
		for (int i=0; i<generatedCoins.Count; i++)
		{
			if (generatedCoins[i].activeSelf && UnityEngine.Vector3.Distance(generatedCoins[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedCoins[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
		for (int i=0; i<generatedTimes.Count; i++)
		{
			if (generatedTimes[i].activeSelf && UnityEngine.Vector3.Distance(generatedTimes[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedTimes[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
		for (int i=0; i<generatedMagnets.Count; i++)
		{
			if (generatedMagnets[i].activeSelf && UnityEngine.Vector3.Distance(generatedMagnets[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedMagnets[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
		for (int i=0; i<generatedLetters.Count; i++)
		{
			if (generatedLetters[i].activeSelf && UnityEngine.Vector3.Distance(generatedLetters[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedLetters[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
		for (int i=0; i<generatedFlash.Count; i++)
		{
			if (generatedFlash[i].activeSelf && UnityEngine.Vector3.Distance(generatedFlash[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedFlash[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
		for (int i=0; i<generatedEMP.Count; i++)
		{
			if (generatedEMP[i].activeSelf && UnityEngine.Vector3.Distance(generatedEMP[i].transform.position,position)<=m_range)
			{
				Collectable component=generatedEMP[i].GetComponent<Collectable>();
				if (component!=null && component.isActive)
				{
					component.Collect();
				}
			}
		}
	}
	/// <summary>
	/// Does nothing unless this line's level equals GameMaster's current level. Otherwise it hides
	/// every active time item whose CollectableTime is active.
	/// </summary>
	public void DisappearTimeCoins()
	{
		if (level==Singleton<GameMaster>.Instance.level)
		{
			for (int i=0; i<generatedTimes.Count; i++)
			{
				if (generatedTimes[i].activeSelf)
				{
					CollectableTime component=generatedTimes[i].GetComponent<CollectableTime>();
					if (component!=null && component.isActive)
					{
						component.Hide();
					}
				}
			}
		}
	}
	/// <summary>
	/// Picks the list from the object's component type, checked in order: coin, time, magnet, FB
	/// box. Any other object is removed from letters if it is a letter, and is then always removed
	/// from flash and EMP. List.Remove just returns false when the object is absent.
	/// </summary>
	public void Unregister(UnityEngine.GameObject go)
	{
		if (go.GetComponent<CollectableCoin>()!=null)
		{
			generatedCoins.Remove(go);
		}
		else
		{
			if (go.GetComponent<CollectableTime>()!=null)
			{
				generatedTimes.Remove(go);
			}
			else
			{
				if (go.GetComponent<CollectableMagnet>()!=null)
				{
					generatedMagnets.Remove(go);
				}
				else
				{
					if (go.GetComponent<CollectableFBBox>()!=null)
					{
						generatedFriends.Remove(go);
					}
					else
					{
						if (go.GetComponent<CollectableLetter>()!=null)
						{
							generatedLetters.Remove(go);
						}
						generatedFlash.Remove(go);
						generatedEMP.Remove(go);
					}
				}
			}
		}
	}
	/// <summary>
	/// Serialized record of one classified child: its type and its offset from the line.
	/// </summary>
	[System.Serializable]
	public class SubLine
	{
		public SubLineType type;

		public UnityEngine.Vector3 relativePosition;

		[UnityEngine.HideInInspector]
		public UnityEngine.GameObject currentGameObject;

		[UnityEngine.HideInInspector]
		public UnityEngine.Transform parentTransform;

		private bool mIsVisible=true;

		public UnityEngine.Vector3 position
		{
			get
			{
				return parentTransform.position+relativePosition;
			}
		}

		/// <summary>
		/// Until currentGameObject is assigned, toggling falls back to parentTransform.gameObject,
		/// which is the whole line rather than the child.
		/// </summary>
		public bool isVisible
		{
			get
			{
				return mIsVisible;
			}
			set
			{
				if (mIsVisible!=value)
				{
					mIsVisible=value;
					if (currentGameObject==null)
					{
						currentGameObject=parentTransform.gameObject;
					}
					currentGameObject.SetActive(mIsVisible);
				}
			}
		}
	}
}
