/*
 * Generates a playable bomb from a GeneratorSetting and a seed. Awake builds a lookup from
 * component type names to prefabs, covering the empty, timer, base and mod components. CreateBomb
 * seeds the random source and chooses a case with enough anchors. It places the timer first and
 * draws each pool's components by weighted choice. Components that need timer visibility go on the
 * timer's face and the rest on random faces, then empties fill the remaining gaps.
 * InstantiateComponent uses up spawn points and drops full faces from validBombFaces, which is
 * what ends the fill loops. Widgets, strikes, time and mesh batching follow.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Assets.Scripts.Missions;
using UnityEngine;

public class BombGenerator : MonoBehaviour
{
    /// <summary>
    /// When set, this case is used and the anchor-based case choice is skipped.
    /// </summary>
    public GameObject BombPrefabOverride;
    public ObjectPool BombPrefabPool;
    public TimerComponent timerComponentPrefab;
    public BombComponent emptyComponentPrefab;
    public List<BombComponent> componentPrefabs;
    /// <summary>
    /// Keys are ComponentType.ToString() for built-in prefabs and GetModComponentType() for mods;
    /// Dictionary.Add throws on a repeated key, so two prefabs sharing a type name stop Awake.
    /// </summary>
    protected Dictionary<string, BombComponent> componentPrefabDictionary;

    protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(BombGenerator));

    /// <summary>
    /// Per-pool selection weights, cleared at the start of every pool; an unseen type starts at 1.
    /// </summary>
    protected Dictionary<string, float> componentWeights = new Dictionary<string, float>();
    public bool UseWeightedSelection = true;

    /// <summary>
    /// Recreated from the seed in each CreateBomb call; case choice, face and spawn point choice
    /// and weighted picks all draw from it in sequence.
    /// </summary>
    protected System.Random rand;
    /// <summary>
    /// Faces that still have at least one free component spawn point.
    /// </summary>
    protected List<BombFace> validBombFaces;
    protected Bomb bomb;

    /// <summary>
    /// Null entries are removed first, because reading ComponentType from a null prefab would
    /// throw.
    /// </summary>
    void Awake()
    {
        componentPrefabs.RemoveAll((prefab) => prefab == null);
        componentPrefabDictionary = new Dictionary<string, BombComponent>();
        componentPrefabDictionary.Add(ComponentTypeEnum.Empty.ToString(), emptyComponentPrefab);
        componentPrefabDictionary.Add(ComponentTypeEnum.Timer.ToString(), timerComponentPrefab);
        foreach (var prefab in componentPrefabs)
        {
            componentPrefabDictionary.Add(prefab.ComponentType.ToString(), prefab);
        }

        foreach (ModBombComponent mod in ModManager.Instance.GetSolvableBombModules())
        {
            componentPrefabDictionary.Add(mod.GetModComponentType(), mod);
        }
        foreach (ModNeedyComponent mod in ModManager.Instance.GetNeedyModules())
        {
            componentPrefabDictionary.Add(mod.GetModComponentType(), mod);
        }
    }

    /// <summary>
    /// Sums the pool counts and keeps cases whose anchors over all faces reach that sum. Example:
    /// pools of 10 and 1 need 11, so a case with two 6-anchor faces qualifies. It picks among
    /// qualifying cases with rand, so it must run after rand is seeded, and it falls back to the
    /// pool's Default case when none fit.
    /// </summary>
    protected GameObject GetBombPrefab(GeneratorSetting settings)
    {
        int componentRequirement = 0;
        foreach (ComponentPool pool in settings.ComponentPools)
        {
            componentRequirement += pool.Count;
        }
        
        List<GameObject> cases = new List<GameObject>();
        foreach (GameObject casePrefab in this.BombPrefabPool.Objects)
        {
            KMBomb kmBomb = casePrefab.GetComponent<KMBomb>();
            if (kmBomb == null)
            {
                continue;
            }
            int anchorCount = 0;
            foreach (KMBombFace kmBombFace in kmBomb.Faces)
            {
                anchorCount += kmBombFace.Anchors.Count;
            }
            if (anchorCount >= componentRequirement)
            {
                cases.Add(casePrefab);
            }
        }
        if (cases.Count > 0)
        {
            return cases[rand.Next(0, cases.Count)];
        } else
        {
            return this.BombPrefabPool.Default;
        }
    }

    public Bomb CreateBomb(GeneratorSetting settings, HoldableSpawnPoint spawn, int seed, BombTypeEnum bombType)
    {
        logger.InfoFormat("Generating bomb with seed {0}", seed);
        // Seeding has to come before GetBombPrefab, which already draws from rand.
        rand = new System.Random(seed);
        UnityEngine.Random.seed = seed;

        logger.InfoFormat("Generator settings: {0}", settings.ToString());
        logger.InfoFormat("BombTypeEnum: {0}", bombType);

        GameObject bombPrefab = (this.BombPrefabOverride != null) ? this.BombPrefabOverride : this.GetBombPrefab(settings);
        
        var temp = (GameObject)Instantiate(bombPrefab, GetSpawnPosition(spawn, bombType), GetSpawnRotation(spawn, bombType)); // Location and Rotation of the actual bomb case in the scene
        bomb = temp.GetComponent<Bomb>();
        bomb.Seed = seed; // Set seed value for the bomb object. The seed value is the mission seed
        
        if (bomb.GetComponent<FloatingHoldable>() != null)
        {
            bomb.GetComponent<FloatingHoldable>().HoldableTarget = spawn.HoldableTarget;
        }
        
        validBombFaces = new List<BombFace>(bomb.Faces);
        List<Transform> anchorPoints = new List<Transform>();
        Selectable bombSelectable = bomb.GetComponent<Selectable>();
        // Only the first face is selectable here. The loop keeps filling the second entry with
        // empties until only the front face is valid, and it ends because each call removes a face
        // once its spawn points run out.
        if (settings.FrontFaceOnly)
        {
            anchorPoints.AddRange(bomb.Faces[0].Anchors);
            bombSelectable.Children = new Selectable[1];
            bombSelectable.Children[0] = bomb.Faces[0].GetComponent<Selectable>();
            logger.Debug("Filling in non-front faces with empty components.");
            while (validBombFaces.Count > 1)
            {
                InstantiateComponent(validBombFaces[1], emptyComponentPrefab, settings);
            }
        }
        else
        {
            foreach (var face in bomb.Faces)
            {
                anchorPoints.AddRange(face.Anchors);
            }
            bombSelectable.Children = new Selectable[bomb.Faces.Count];
            for (int i = 0; i < bombSelectable.Children.Length; i++)
            {
                bombSelectable.Children[i] = bomb.Faces[i].GetComponent<Selectable>();
            }
        }
        
        // Assign selectables to faces and components
        bombSelectable.Init();

        // Instantiate a random timer
        int faceIndex = rand.Next(0, validBombFaces.Count);
        // The timer is placed before anything else, so its face comes from every valid face;
        // randomFace is reused below for components needing timer visibility.
        BombFace randomFace = validBombFaces[faceIndex];
        InstantiateComponent(randomFace, timerComponentPrefab, settings);

        // Instantiate all other components
        // Create a list of prefab filenames from the generator settings which are then used in the next step.
        List<BombComponent> requiresTimerVisibilityComponents = new List<BombComponent>();
        List<BombComponent> anyFaceComponents = new List<BombComponent>();
        // Weights are reset per pool, so the down-weighting only spreads picks within one pool.
        foreach (var pool in settings.ComponentPools)
        {
            componentWeights.Clear();
            
            // Only use the prefab names to go from component name string to prefab object.
            List<string> prefabNames = pool.GetComponentTypeNames();
            // Walking backwards lets RemoveAt drop names without skipping the element that shifts
            // into the freed index.
            for (int i = prefabNames.Count - 1; i >= 0; i--)
            {
                if (!componentPrefabDictionary.ContainsKey(prefabNames[i]))
                {
                    logger.ErrorFormat("Module type \"{0}\" in component pool, but no prefab found with that name. Removing from pool!", prefabNames[i]);
                    prefabNames.RemoveAt(i);
                }
            }
            // Each of the pool's Count draws is sorted by RequiresTimerVisibility; the components
            // are only placed after every pool has been drawn.
            for (int i = 0; i < pool.Count; i++)
            {
                var selectedType = SelectWeightedRandomComponentType(prefabNames);
                
                if (componentPrefabDictionary[selectedType] == null)
                {
                    logger.ErrorFormat("Selected {0} except componentPrefabDictionary[selectedType] is null! See https://issues.example/1193-determine-why-wiresequence-is-giving-a-null-exception-in-bombgenerator-s-logging-sometimes", selectedType);
                }
                else
                {
                    logger.InfoFormat("Selected {0} ({1})", selectedType, componentPrefabDictionary[selectedType]);
                }
                var componentPrefab = componentPrefabDictionary[selectedType];

                if (componentPrefabDictionary[selectedType].RequiresTimerVisibility)
                {
                    requiresTimerVisibilityComponents.Add(componentPrefab);
                }
                else
                {
                    anyFaceComponents.Add(componentPrefab);
                }
            }
        }

        logger.DebugFormat("Bomb component list: RequiresTimerVisibility [{0}], AnyFace: [{1}]", string.Join(", ", requiresTimerVisibilityComponents.Select(x => x.ToString()).ToArray()), string.Join(", ", anyFaceComponents.Select(x => x.ToString()).ToArray()));

        logger.DebugFormat("Instantiating RequiresTimerVisibility components on {0}", randomFace.name);
        // While the timer face still has free spawn points, it gets these components; after that,
        // a random valid face is used, and with no faces left the component is skipped with a
        // warning.
        foreach (BombComponent prefab in requiresTimerVisibilityComponents)
        {
            if (randomFace.ComponentSpawnPoints.Count > 0)
            {
                InstantiateComponent(randomFace, prefab, settings);
            }
            else if (validBombFaces.Count > 0)
            {
                // "More components needing timer visibility are selected in the component pools than there's space for on the bomb."
                logger.WarnFormat("Bomb component {0} RequiresTimerVisibility but there is no room left on the face of the timer!", prefab);
                var face = validBombFaces[rand.Next(0, validBombFaces.Count)];
                InstantiateComponent(face, prefab, settings);
            }
            else
            {
                logger.WarnFormat("No valid faces remain to instantiate: {0}", prefab.name);
            }
        }

        logger.Debug("Instantiating remaining components on any valid face.");
        foreach (BombComponent prefab in anyFaceComponents)
        {
            if (validBombFaces.Count > 0)
            {
                var face = validBombFaces[rand.Next(0, validBombFaces.Count)];
                InstantiateComponent(face, prefab, settings);
            }
            else
            {
                logger.WarnFormat("No valid faces remain to instantiate: {0}", prefab.name);
            }
        }

        logger.Debug("Filling remaining spaces with empty components.");
        // Fill in remaining spaces with empty components
        while (validBombFaces.Count > 0)
        {
            InstantiateComponent(validBombFaces[0], emptyComponentPrefab, settings);
        }

        // create widgets 
        logger.Debug("Generating Widgets");
        bomb.WidgetManager = new WidgetManager();
        // Widgets are only generated when a WidgetGenerator sits on this same GameObject.
        WidgetGenerator wg = GetComponent<WidgetGenerator>();
        if (wg != null)
        {
            wg.Init(bomb.WidgetAreas);
            wg.GenerateWidgets(bomb.WidgetManager);
        }

        // Populate edgework
        TimerComponent timer = bomb.GetTimer();
        if (timer != null)
        {
            // Example: with 2 inactive indicators the cap is 3 strikes. NumStrikes 3 then shows 2
            // indicators, and NumStrikes 1 shows none.
            int maxStrikeIndicators = Mathf.Min((timer.StrikeIndicator.InactiveStrikeIndicators.Length + 1), 5); // At most 5 strikes.
            int numStrikeIndicators = Mathf.Clamp(settings.NumStrikes, 1, maxStrikeIndicators) - 1; // 0 indicators = 1 strike, 1 indicator = 2 strikes, 2 indicators = 3 strikes
            timer.StrikeIndicator.NumIndicators = numStrikeIndicators;
            bomb.StrikeIndicator = timer.StrikeIndicator;
            bomb.NumStrikesToLose = settings.NumStrikes;
        } 
        bomb.SetTotalTime(settings.TimeLimit);

        // Prepare the bomb for batch processing
        foreach (BombComponent component in this.bomb.BombComponents)
        {
            // Every placed component, including the timer and empties, is prepared before
            // StaticCombiner merges meshes, and BatchComplete runs only after the merge.
            component.PrepareForBatch();
        }
        
        bomb.visualTransform.localScale = new Vector3(bomb.Scale, bomb.Scale, bomb.Scale);
        if (bomb.GetComponent<TexturePacker>() != null)
        {
            bomb.GetComponent<TexturePacker>().Init();
        }

        // Combine meshes
        StaticCombiner.CombineStatic(bomb.gameObject);
        
        // Batch complete handling
        foreach (BombComponent component in this.bomb.BombComponents)
        {
            component.BatchComplete();
        }

        return bomb;
    }

    /// <summary>
    /// Precondition: the face needs at least one free component spawn point, as an empty list makes
    /// index 0 throw. The timer still draws a component point first, consuming a random value, then
    /// swaps it for a timer spawn point.
    /// </summary>
    void InstantiateComponent(BombFace selectedFace, BombComponent bombComponentPrefab, GeneratorSetting settings)
    {
        List<BombFace.ComponentSpawnPoint> componentSpawnPoints = selectedFace.ComponentSpawnPoints;
        BombFace.ComponentSpawnPoint selectedLocation = componentSpawnPoints[rand.Next(0, componentSpawnPoints.Count)];
        if (bombComponentPrefab.ComponentType == ComponentTypeEnum.Timer)
        {
            selectedLocation = selectedFace.TimerSpawnPoints[rand.Next(0, selectedFace.TimerSpawnPoints.Count)];
        }
        Transform spawnPoint = selectedLocation.Transform;

        GameObject newComponentObject = (GameObject)Instantiate(bombComponentPrefab.gameObject, spawnPoint.position, spawnPoint.rotation);
        // Parenting under visualTransform makes the bomb.Scale applied later also scale every
        // component.
        newComponentObject.transform.parent = bomb.visualTransform;
        newComponentObject.transform.localScale = Vector3.one;
        BombComponent newComponent = newComponentObject.GetComponent<BombComponent>();
        bomb.BombComponents.Add(newComponent);

        // Switch backing style
        if (newComponent.RequiresDeepBackingGeometry && selectedLocation.Backing != null)
        {
            selectedLocation.Backing.CurrentBacking = BombComponentBacking.BackingType.Deep;
        }

        NeedyComponent needyComponent = newComponentObject.GetComponent<NeedyComponent>();
        if (needyComponent != null)
        {
            needyComponent.SecondsBeforeForcedActivation = settings.TimeBeforeNeedyActivation;
        }

        Selectable componentSelectableComponent = newComponent.GetComponent<Selectable>();
        if (componentSelectableComponent != null)
        {
            Selectable faceSelectable = selectedFace.GetComponent<Selectable>();
            
            // The face's child array is created lazily on the first selectable component, with
            // room for every remaining spawn point plus one; each component fills the slot given
            // by its spawn point's SelectableIndex.
            if (faceSelectable.Children == null || faceSelectable.Children.Length == 0)
            {
                faceSelectable.Children = new Selectable[(selectedFace.ComponentSpawnPoints.Count + 1)];    // the +1 is safe even with a timer at the end
            }
            int componentSelectableIndex = selectedLocation.SelectableIndex;
            faceSelectable.Children[componentSelectableIndex] = componentSelectableComponent;
            componentSelectableComponent.Parent = faceSelectable;
        }

        // Removing the used point keeps later draws off it, and dropping an emptied face is what
        // lets the fill loops in CreateBomb terminate.
        componentSpawnPoints.Remove(selectedLocation);
        if (componentSpawnPoints.Count == 0)
        {
            validBombFaces.Remove(selectedFace);	// If there are no componentSpawnPoints left, it can't hold another component.
        }

        // Strikes and passes from each component are forwarded to the bomb, which also gets a
        // back-reference.
        newComponent.OnStrike += new StrikeEvent(bomb.OnStrike);
        newComponent.OnPass += new PassEvent(bomb.OnPass);
        newComponent.Bomb = bomb;

        logger.DebugFormat("Instantiated {0} on face {1}, spawn index {2}", bombComponentPrefab.name, selectedFace.name, selectedLocation.SelectableIndex);
    }

    protected Vector3 GetSpawnPosition(HoldableSpawnPoint spawnPoint, BombTypeEnum bombType)
    {
        switch (bombType)
        {
            case BombTypeEnum.Tabletop:
                // Tabletop bombs spawn 0.15 units above the spawn point; other types use its exact
                // position.
                Vector3 offsetForTableTopPlacement = new Vector3(0.0f, 0.15f, 0.0f);
                return spawnPoint.transform.position + offsetForTableTopPlacement;
            default:
                return spawnPoint.transform.position;
            }
    }

    protected Quaternion GetSpawnRotation(HoldableSpawnPoint spawnPoint, BombTypeEnum bombType)
    {
        switch (bombType)
        {
            case BombTypeEnum.Tabletop:
                // Tabletop bombs are rotated -90 degrees about X regardless of the spawn point's
                // rotation.
                return Quaternion.Euler(-90.0f, 0.0f, 0.0f);
            default:
                return spawnPoint.transform.rotation;
        }
    }

    /// <summary>
    /// Cumulative weighted choice. Example: A, B and C at weight 1 give a total of 3; a draw of 1.4
    /// passes A (leaving 0.4) and lands on B. B's weight then drops to 0.2, making the next total
    /// 2.2. The uniform fallback covers rounding past the end, and an empty name list throws there.
    /// </summary>
    protected string SelectWeightedRandomComponentType(List<string> componentTypeNames)
    {
        float totalWeight = 0f;

        foreach (string type in componentTypeNames)
        {
            if (!componentWeights.ContainsKey(type))
            {
                componentWeights.Add(type, 1f);
            }
            totalWeight += componentWeights[type];
        }
        var choice = rand.NextDouble() * totalWeight;
        foreach (string type in componentTypeNames)
        {
            if (choice < componentWeights[type])
            {
                componentWeights[type] = componentWeights[type] * 0.2f;
                return type;
            }
            choice -= componentWeights[type];
        }

        // Somehow chose too far down the list
        return componentTypeNames[rand.Next(0, componentTypeNames.Count)];
    }
}
