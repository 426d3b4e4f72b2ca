// The "game" scene as the editor holds it: the managers, the player with his camera and hand, the panels that
// GameSceneController names, and the prefabs that the code instantiates. What is design data (sizes, counts,
// clips, prefabs) is set here by hand; the other fields that the editor would wire are filled by Fill.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class GameScene
{
	/// <summary>
	/// The assembly that holds World. Attach, Fill and Value compare a type's assembly with it to
	/// tell the game's own types from engine and NGUI ones.
	/// </summary>
	static readonly Assembly game = typeof(World).Assembly;
	/// <summary>
	/// The components of the game's own types added through Attach while the scene is built, in
	/// order of adding. Shared&lt;T&gt; and Value look them up here, and the loop near the end of
	/// Build fills each one.
	/// </summary>
	static readonly List<Component> shared = new List<Component>();

	public static void Build()
	{
		Debug.Log("[host] scene \"game\"");
		// Emptied first so that a second Build never finds the objects made by the one before.
		shared.Clear();
		LayerMask.RegisterLayer(11, "Particle_TorchFire");
		LayerMask.RegisterLayer(12, "Living");
		LayerMask.RegisterLayer(13, "Cutout");

		// Awake order: BlockMaterialController, then World, then ChunkProvider
		BlockMaterialController blockMaterials = Add<BlockMaterialController>("BlockMaterialController");
		// Eight atlases, the n-th with a uv array of the listed length, to match materialCount and
		// the eight materials and fall materials below.
		blockMaterials.atlasList = Array.ConvertAll(new[] { 35, 1, 29, 1, 1, 4, 1, 23 }, n => new AtlasTexture { uv = new Rect[n] });
		blockMaterials.materialCount = 8;
		blockMaterials.materials = Materials(8);
		blockMaterials.fallMaterials = Materials(8);
		World world = Add<World>("World");
		// Prefab returns the first type it was given, here the ChunkGameObject; its transform is
		// the prefab's root.
		world.chunkPrefab = Prefab("Chunk", typeof(ChunkGameObject), typeof(MeshFilter), typeof(MeshRenderer)).transform;
		world.chunksParent = new GameObject("Chunks").transform;
		world.worldPlayerSpawnPosition = new Vector3(8.5f, 100f, 8.5f);
		world.worldTutorialPlayerSpawnPosition = new Vector3(68.5f, 33f, 68.5f);
		Add<ChunkProvider>("ChunkProvider");

		// Each manager sits on its own root object named after its type. Attach puts each one in
		// shared, so Fill can later hand it to any field of that exact type.
		foreach (Type type in new[] { typeof(TimeManager), typeof(DayNightCycleController), typeof(GameSceneController), typeof(TutorialManager),
			typeof(MissionController), typeof(IndicatorManager), typeof(ItemMaterialController), typeof(UIItemIconFactory), typeof(ParticleController),
			typeof(SimpleEffectPool) })
		{
			Add(type, type.Name);
		}
		AudioManager audio = Add<AudioManager>("AudioManager");
		// The audio sources are engine components, so they stay out of shared; each pool holds one
		// child of the AudioManager.
		audio.animalAudioSourcePool = new[] { Add<AudioSource>("AnimalAudio", audio.transform) };
		audio.otherAudioSourcePool = new[] { Add<AudioSource>("OtherAudio", audio.transform) };

		// EntityPrefabs returns the 16 animals at indices 0 to 15 (index = AnimalType), the fall
		// block at 16, the fall item at 17, and from 18 on one projectile per ProjectileType
		// value, in enum order.
		Entity[] entities = EntityPrefabs();
		Add<EntityFactory>("EntityFactory").entityList = entities;
		AnimalCreator animalCreator = Add<AnimalCreator>("AnimalCreator");
		animalCreator.prefabListFacade = new PrefabListFacade { prefabs = new GameObject[AnimalCreator.ANIMAL_COUNT] };
		// Writes slots 0 to 15, one for each row of the animal table in EntityPrefabs.
		for (int i = 0; i < 16; i++)
		{
			animalCreator.prefabListFacade.prefabs[i] = entities[i].gameObject;
		}
		FallObjectController fallObjects = Add<FallObjectController>("FallObjectController");
		fallObjects.prefabFallObjectBlock = entities[16].gameObject;
		fallObjects.prefabFallObjectPlane = entities[17].gameObject;
		// The range 18.. takes every entry after the two fall objects, which are the projectiles
		// only.
		Add<ProjectileFactory>("ProjectileFactory").projectilePrefabs = Array.ConvertAll(entities[18..], e => e.gameObject);

		// the player, his camera and hand
		EntityPlayer player = Add<EntityPlayer>("Player");
		// The width is used for both Width and length, so the player's footprint is 0.6 by 0.6 and
		// he is 1.8 high.
		SetSize(player, 0.6f, 1.8f);
		player.StepHeight = 1f;
		player.maxHealth = 20;
		Attach<HungerController>(player.gameObject).maxFoodLevel = 20;
		Attach<ArmorManager>(player.gameObject);
		Attach<InputHandler>(player.gameObject);
		// The holder sits at eye height under the player. The camera is its child and the hand is
		// the camera's child, so the hand turns with the view.
		CameraController cameraController = Add<CameraController>("CameraHolder", player.transform);
		cameraController.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		Camera camera = Add<Camera>("Main Camera", cameraController.transform);
		player.trCamera = camera.transform;
		HandHolder handHolder = Add<HandHolder>("HandHolder", camera.transform);
		// World and player share the one HandHolder.
		world.handHolder = player.handHolder = handHolder;
		PlayerAnimationController handAnimation = Attach<PlayerAnimationController>(handHolder.gameObject);
		// Animated makes a child with an Animation holding empty clips under these names: the
		// right hand gets five, the left hand only the fire clip.
		handAnimation.animRightHand = Animated("RightHand", handHolder.transform, "handHolderIdle", "handHolderWalk", "handHolderDraw", "handHolderEat", "handHolderHit");
		handAnimation.animLeftHand = Animated("LeftHand", handHolder.transform, "handHolderFire");
		fallObjects.playerHandTr = handHolder.transform;

		// the panels: all but the playing screen start hidden
		UIRoot uiRoot = Add<UIRoot>("UI Root");
		// This is the controller that the manager loop above added.
		GameSceneController controller = Shared<GameSceneController>();
		controller.uiRoot = uiRoot;
		controller.uiPlaying = Add<NewUIPlaying>("UIPlaying", uiRoot.transform);
		controller.uiVideoComfirmation = Add<UIVideoComfirmation>("UIVideoComfirmation", uiRoot.transform);
		controller.uiVideoReward = Add<UIVideoComfirmation>("UIVideoReward", uiRoot.transform);
		controller.uiProgress = Add<UISlider>("UIProgress", uiRoot.transform).gameObject;
		// Reads back the same UISlider that the line above made, so uiProgress and progressBar
		// refer to one object.
		controller.progressBar = controller.uiProgress.GetComponent<UISlider>();
		controller.blackMaskTweener = Add<TweenAlpha>("BlackMask", uiRoot.transform);
		controller.blackMask = Attach<UISprite>(controller.blackMaskTweener.gameObject);
		// The mask's sprite and tweener both start disabled. Once run, the tween takes alpha to 0
		// over 2 seconds and then calls HideBlackMask.
		controller.blackMask.enabled = controller.blackMaskTweener.enabled = false;
		controller.blackMaskTweener.to = 0f;
		controller.blackMaskTweener.duration = 2f;
		controller.blackMaskTweener.onFinished.Add(new EventDelegate(controller.HideBlackMask));
		// Each panel goes on its own child of UI Root and into shared. The controller's fields for
		// them are set later, when Fill runs on the controller.
		foreach (Type type in new[] { typeof(NewUIPackage), typeof(NewUIConverter), typeof(UIMessage), typeof(UIPause), typeof(UIShop), typeof(UIChest), typeof(UIPortal),
			typeof(UIRevive), typeof(UIPurchaseComfirmation), typeof(UIInAppPurchase), typeof(UIGainMagic), typeof(DiggingProgress) })
		{
			Add(type, type.Name, uiRoot.transform);
		}

		UIMessage message = Shared<UIMessage>();
		message.messageEntrys = new[] { Add<UITutorialMessageEntry>("SmallMessage", message.transform), Add<UITutorialMessageEntry>("MediumMessage", message.transform) };
		message.positions = new[] { Child("Top", message.transform), Child("Center", message.transform) };
		// The Wire methods read Shared<...> objects and the controller's uiPlaying, so they must
		// run after every Add above. They also run before Fill, because Fill sets only fields that
		// are still null, so what they set stays.
		WirePlayer(controller);
		WireItems(controller);
		WireAnimals(controller);
		WireSkills(controller);
		WireMissions(controller);
		WirePortals(controller);
		WireTutorials(controller);

		// Iterates a copy because Fill can Attach new components, and each Attach adds to shared.
		// Value fills those new ones itself.
		foreach (Component component in shared.ToArray())
		{
			Fill(component, null);
		}
		// Each field must be set by now, either directly above or by Fill from shared. A null one
		// would throw on .gameObject.
		foreach (Component panel in new Component[] { controller.uiPackage, controller.uiConverter, controller.uiPause, controller.uiShop, controller.uiChest, controller.uiPortal,
			controller.uiRevive, controller.uiPurchaseComfirmation, controller.uiInAppPurchase, controller.uiVideoComfirmation, controller.uiVideoReward, controller.uiGainMagic })
		{
			panel.gameObject.SetActive(false);
		}
	}

	// Each part's own wiring, in host/GameScene<Part>.cs: the widgets, entries and event objects its panels need
	static partial void WirePlayer(GameSceneController controller);
	static partial void WireItems(GameSceneController controller);
	static partial void WireAnimals(GameSceneController controller);
	static partial void WireSkills(GameSceneController controller);
	static partial void WireMissions(GameSceneController controller);
	static partial void WirePortals(GameSceneController controller);
	static partial void WireTutorials(GameSceneController controller);

	// the scene's own object of that type (the controller's fields are filled after the wiring)
	static T Shared<T>() where T : Component
	{
		// Returns the first component in order of adding that is a T or derives from it, or null
		// if there is none. Value's lookup, by contrast, matches the exact type only.
		return (T)shared.Find(c => c is T);
	}

	/// <summary>
	/// Makes a new object named name under parent, or at the root when parent is null, and returns
	/// the T added to it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		return (T)Add(typeof(T), name, parent);
	}

	static Component Add(Type type, string name, Transform parent = null)
	{
		return Attach(Child(name, parent).gameObject, type);
	}

	static T Attach<T>(GameObject go) where T : Component
	{
		return (T)Attach(go, typeof(T));
	}

	static Component Attach(GameObject go, Type type)
	{
		Component component = go.AddComponent(type);
		// Only the game's own types are recorded. Engine and NGUI components are never found by
		// Shared or by Fill's scene lookup.
		if (type.Assembly == game)
		{
			shared.Add(component);
		}
		return component;
	}

	static Material[] Materials(int count)
	{
		Material[] materials = new Material[count];
		for (int i = 0; i < count; i++)
		{
			// Each one is a new Material built with a null shader.
			materials[i] = new Material((Shader)null);
		}
		return materials;
	}

	static Animation Animated(string name, Transform parent, params string[] clips)
	{
		return AddClips(Add<Animation>(name, parent), clips);
	}

	static Animation AddClips(Animation animation, params string[] clips)
	{
		foreach (string clip in clips)
		{
			// Each clip is a new empty AnimationClip, registered under its own name.
			animation.AddClip(new AnimationClip { name = clip }, clip);
		}
		return animation;
	}

	static void SetSize(Entity entity, float width, float height)
	{
		entity.Width = entity.length = width;
		entity.Height = height;
	}

	static Component Prefab(string name, params Type[] types)
	{
		GameObject go = new GameObject(name);
		// The object is registered under its name before its components are added.
		Resources.RegisterPrefab(name, go);
		foreach (Type type in types)
		{
			go.AddComponent(type);
		}
		// Each component, Transform included, is filled with this object as the prefab, so
		// references of the game's types resolve only among the prefab's own components.
		foreach (Component component in go.GetComponents<Component>())
		{
			Fill(component, go);
		}
		// Index 0 is the Transform, so index 1 is the first type given. For example,
		// Prefab("Chunk", typeof(ChunkGameObject), ...) returns the ChunkGameObject.
		return go.GetComponents<Component>()[1];
	}

	// The entity prefabs in EntityFactory's order (see AnimalType.cs): width, height, health, damage, experience
	static Entity[] EntityPrefabs()
	{
		// Row i is AnimalType i, and the loop below casts the index back to that enum, so the
		// order of the rows carries meaning.
		var animals = new (Type type, float width, float height, int health, float damage, int exp)[]
		{
			(typeof(EntityCow), 0.9f, 1.3f, 10, 0f, 3), (typeof(EntityHen), 0.4f, 0.7f, 4, 0f, 2), (typeof(EntityCock), 0.4f, 0.7f, 4, 0f, 2),
			(typeof(EntityWerewolf), 1.2f, 2.6f, 300, 6f, 200), (typeof(EntityCow), 0.9f, 1.3f, 8, 0f, 3), (typeof(EntityWolf), 0.6f, 0.85f, 12, 3f, 8),
			(typeof(EntityMummy), 0.6f, 1.9f, 20, 3f, 10), (typeof(EntityTigger), 0.8f, 1.1f, 20, 4f, 12), (typeof(EntityAlpaca), 0.9f, 1.8f, 12, 0f, 5),
			(typeof(EntityDuck), 0.4f, 0.7f, 4, 0f, 2), (typeof(EntityDragon), 3f, 3f, 500, 8f, 400), (typeof(EntityVampire), 0.8f, 2f, 400, 7f, 300),
			(typeof(EntityHorse), 1.2f, 1.6f, 15, 0f, 6), (typeof(EntityUnicorn), 1.2f, 1.6f, 20, 0f, 10), (typeof(EntityHag), 0.6f, 1.9f, 20, 4f, 12),
			(typeof(EntityBoxMonster), 0.9f, 0.9f, 25, 4f, 15),
		};
		List<Entity> list = new List<Entity>();
		for (int i = 0; i < animals.Length; i++)
		{
			var a = animals[i];
			// The prefab is named after the AnimalType. Its root carries the row's entity type,
			// the animation controller and an Animation, and the entity is what comes back.
			EntityLiving living = (EntityLiving)Prefab(((AnimalType)i).ToString(), a.type, typeof(EntityLivingAnimationController), typeof(Animation));
			AddClips(living.animation, "die", "attack", "walk", "idle", "hited", "fly", "glide", "eat", "addition_attack");
			SetSize(living, a.width, a.height);
			living.StepHeight = 1f;
			living.animalType = (AnimalType)i;
			living.livingID = i;
			living.maxHealth = a.health;
			living.damage = a.damage;
			living.exp = a.exp;
			living.rotateSpeed = 360f;
			// Only the mummy, hag and box monster rows are marked as dark monsters.
			living.isDarkMonster = a.type == typeof(EntityMummy) || a.type == typeof(EntityHag) || a.type == typeof(EntityBoxMonster);
			living.fireType = SimpleEffectType.Fire;
			living.maxHatred = 100;
			living.hatredDecreasePerSecond = 10;
			living.cooltime = 1f;
			living.attackDuration = 0.5f;
			living.hitTime = 0.3f;
			// Fire and particles both spawn at the entity's own root.
			living.firePos = living.particleSpawnPos = living.transform;
			list.Add(living);
		}
		// These are the two fall-object prefabs, at indices 16 and 17, each 0.25 wide and high.
		foreach (Type type in new[] { typeof(EntityFallObject), typeof(EntityFallItem) })
		{
			Entity fallObject = (Entity)Prefab(type.Name, type);
			SetSize(fallObject, 0.25f, 0.25f);
			list.Add(fallObject);
		}
		foreach (ProjectileType projectile in Enum.GetValues(typeof(ProjectileType)))
		{
			// Arrow maps to EntityArrow and Dragon to EntityDragonFireBall; every other value gets
			// EntityMagic.
			Type type = projectile == ProjectileType.Arrow ? typeof(EntityArrow) : projectile == ProjectileType.Dragon ? typeof(EntityDragonFireBall) : typeof(EntityMagic);
			EntityProjectile entity = (EntityProjectile)Prefab("Projectile" + projectile, type);
			SetSize(entity, 0.2f, 0.2f);
			entity.projectileType = projectile;
			// Only the magic projectiles get the smoke effect and a 30-unit maximum distance.
			if (entity is EntityMagic magic)
			{
				magic.explorationEffect = SimpleEffectType.Smoke;
				magic.maxDistance = 30f;
			}
			list.Add(entity);
		}
		return list.ToArray();
	}

	// Fills the fields that the editor would wire and leaves null: arrays, lists and strings empty, serializable
	// classes new; a component of the game's own is the scene's (or the prefab's) own object of that type, else a
	// new child carrying it; an engine or NGUI component is a new child. Entities are never made here.
	static void Fill(Component component, GameObject prefab)
	{
		// Walks from the concrete type up its base classes while they belong to the game's
		// assembly, so fields of MonoBehaviour and the engine are never touched. DeclaredOnly
		// makes each level's fields come up only once.
		for (Type t = component.GetType(); t.Assembly == game; t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Takes public or [SerializeField] fields that are not readonly, not
				// [HideInInspector] or [NonSerialized], and are still null. Fields of value types
				// are boxed and so never null, which means they are never set here, and values set
				// by hand are kept.
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly && !field.IsDefined(typeof(HideInInspector))
					&& !field.IsDefined(typeof(NonSerializedAttribute)) && field.GetValue(component) == null)
				{
					// The field's name becomes the name of any child object made for it, placed
					// under the component's own transform.
					field.SetValue(component, Value(field.FieldType, field.Name, component.transform, prefab));
				}
			}
		}
	}

	static object Value(Type type, string name, Transform parent, GameObject prefab)
	{
		if (type == typeof(string))
		{
			return "";
		}
		// Gives an empty array of the field's element type.
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type == typeof(Material))
		{
			return new Material((Shader)null);
		}
		if (type == typeof(GameObject))
		{
			return Child(name, parent).gameObject;
		}
		// Makes concrete [Serializable] classes of the game with their own constructor; true
		// allows a non-public one.
		if (type.IsClass && !type.IsAbstract && type.Assembly == game && type.IsDefined(typeof(SerializableAttribute), false))
		{
			return Activator.CreateInstance(type, true);
		}
		// Other non-component types get null, so the field stays unset.
		if (!typeof(Component).IsAssignableFrom(type))
		{
			return null;
		}
		// In the scene a Camera field gets the main camera. Inside a prefab it falls through and
		// gets a new child camera.
		if (type == typeof(Camera) && prefab == null)
		{
			return Camera.main;
		}
		if (type.Assembly == game)
		{
			// The lookup is by exact type. Inside a prefab it searches all of the prefab's
			// components, inactive ones included; in the scene it searches shared.
			Component own = prefab != null ? prefab.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType() == type) : shared.Find(c => c.GetType() == type);
			// Inside a prefab, or for abstract and entity types, the match is returned even when
			// it is null, so none of these is ever created. Only a concrete, non-entity scene type
			// with no match falls through and gets a new child.
			if (own != null || prefab != null || type.IsAbstract || typeof(Entity).IsAssignableFrom(type))
			{
				return own;
			}
		}
		Transform child = Child(name, parent);
		if (type == typeof(Transform))
		{
			return child;
		}
		// A type whose name ends in Event gets a UIEventListener on the same child first.
		if (type.Name.EndsWith("Event"))
		{
			child.gameObject.AddComponent<UIEventListener>();
		}
		// Attach puts a game type into shared before Fill runs below, so a field of that same type
		// inside it resolves to the new object and does not make yet another one.
		Component made = Attach(child.gameObject, type);
		if (type == typeof(MeshFilter))
		{
			// A MeshFilter is given a MeshRenderer beside it.
			child.gameObject.AddComponent<MeshRenderer>();
		}
		if (type.Assembly == game)
		{
			// Fills the new component against the scene, not a prefab.
			Fill(made, null);
		}
		return made;
	}

	static Transform Child(string name, Transform parent)
	{
		Transform child = new GameObject(name).transform;
		// With worldPositionStays false the child keeps its local zero position; a null parent
		// leaves it at the root.
		child.SetParent(parent, false);
		return child;
	}
}
