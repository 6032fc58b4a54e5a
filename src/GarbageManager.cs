/*
 * Tracks every uncollected garbage object in the loaded city. Each one sits in exactly one of
 * three guid-keyed dictionaries (hidden, candidate or target), and the transfer methods move
 * entries between them. Init fills the hidden set from the scene and destroys objects the save
 * data marks as collected. AssiginGarbageToCleaner gives a cleaner a target garbage that still
 * lacks power, or else the nearest eligible candidate, and promotes that candidate to target.
 * TargetToDestroy dispatches event "300", which other listeners receive and which also plays the
 * vanish effect here. Update ticks every tracked garbage each frame until the game is finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


public class GarbageManager : SingletonMonoBehaviour<GarbageManager>
{

    /// <summary>
    /// Garbage not yet offered to cleaners; HiddenToCandidate is the only method that moves an
    /// entry out.
    /// </summary>
    private Dictionary<int, Garbage> hiddenGarbages = new Dictionary<int, Garbage>();
    /// <summary>
    /// Garbage that searchCandidateGarbage and ExistAssignerGarbage may pick.
    /// </summary>
    private Dictionary<int, Garbage> candidateGarbages = new Dictionary<int, Garbage>();
    /// <summary>
    /// Garbage already assigned to at least one cleaner; searchTargetGarbages looks here for
    /// garbage that still needs more power.
    /// </summary>
    private Dictionary<int, Garbage> targetGarbages = new Dictionary<int, Garbage>();


    public void Init(GameObject sceneObj)
    {
        // Expects a child named GarbageRoot whose children are groups, each holding the garbage
        // objects.
        Transform garbageRoot = sceneObj.transform.Find("GarbageRoot");
        for (int i = 0, length = garbageRoot.childCount; i < length; i++)
        {
            Transform playgroundData = garbageRoot.GetChild(i);
            foreach (Transform garbage in playgroundData)
            {
                // Object names carry three '&'-separated fields. For example, "bag&Normal&7" gives
                // path "bag", building "Normal" and guid 7. A name with fewer than three fields,
                // or a non-numeric guid, throws here.
                var nameParts = garbage.name.Split('&');
                string path = nameParts[0];
                string belongBuildingName = nameParts[1];
                int guid = int.Parse(nameParts[2]);
                // The garbage's weight comes from the bean config keyed by the path field, not
                // from the scene object.
                int weight = Singleton<BeanManager>.Instance.GetGarbageBean(path).weight;

                // Builds the save key from the root, group and object names, e.g.
                // "GarbageRoot/Park/bag&Normal&7", so that the same name in two groups counts
                // separately.
                string uniqueName = $"{garbage.transform.parent.parent.name}/{garbage.transform.parent.name}/{garbage.name}";


                if(Singleton<GameData>.Instance.CheckCollectedGarbageContained(uniqueName))
                {
                    // Already collected in saved data, so the object is removed instead of being
                    // tracked again.
                    Destroy(garbage.gameObject);
                }
                else
                {
                    NavMeshAgent nav = garbage.gameObject.GetComponent<NavMeshAgent>();
                    if (nav != null)
                    {
                        // The agent stays off while the garbage is idle; GarbageMoveState turns it
                        // back on when the garbage starts walking to the player.
                        nav.enabled = false;
                    }

                    var newGarbage = new Garbage(garbage.gameObject, weight, belongBuildingName, guid);
                    // The indexer overwrites, so a second object with the same guid replaces the
                    // first in the dictionary while both stay in the scene.
                    hiddenGarbages[guid] = newGarbage;
                }

            }
        }
        // Removed first, so a city loaded again plays the effect once.
        Singleton<EventDispatcher>.Instance.RemoveListener("300", onGarbageDestroy);
        Singleton<EventDispatcher>.Instance.AddListener("300", onGarbageDestroy);
    }

    /// <summary>
    /// Ignores the event arguments and plays one vanish effect parented to the player's drop
    /// transform, 3 units back on local z and scaled 25 times.
    /// </summary>
    private void onGarbageDestroy(string evtId, object[] paras)
    {

        var effGo = AlbeRex.Singleton<AlbeRex.SLEffictManager>.instance.GetEffectByName("effect_qjgxiaoshi");
        effGo.transform.SetParent(GameCenter.Instance.player.garbageDropTran);
        effGo.transform.localPosition = new Vector3(0, 0, -3);
        effGo.transform.localScale = Vector3.one * 25f;
        AlbeRex.Singleton<AlbeRex.SLEffictManager>.instance.PlayEff(effGo);

    }
    /// <summary>
    /// Like the other transfer methods, this one moves a garbage only if the source dictionary
    /// holds the id. Otherwise it logs an error and changes nothing.
    /// </summary>
    public void HiddenToCandidate(int id)
    {
        Garbage garbage;
        hiddenGarbages.TryGetValue(id, out garbage);
        if (garbage != null)
        {
            candidateGarbages[id] = garbage;
            hiddenGarbages.Remove(id);
        }
        else
        {
            Debug.LogError("error, hidden has no such garbage id:" + id);
        }
    }

 

    public void CandidateToHidden(int id)
    {
        Garbage garbage;
        candidateGarbages.TryGetValue(id, out garbage);
        if (garbage != null)
        {
            hiddenGarbages[id] = garbage;
            candidateGarbages.Remove(id);
        }
        else
        {
            Debug.LogError("error, candidate has no such garbage id:" + id);
        }
    }

    public void CandidateToTarget(int id)
    {
        Garbage garbage;
        candidateGarbages.TryGetValue(id, out garbage);
        if (garbage != null)
        {
            targetGarbages[id] = garbage;
            candidateGarbages.Remove(id);
        }
        else
        {
            Debug.LogError("error, candidate has no such garbage id:" + id);
        }
    }

    /// <summary>
    /// The event fires before the entry is removed and the object destroyed, so listeners still
    /// receive the path, weight and building name. Clearing the local variable has no effect
    /// outside this method.
    /// </summary>
    public void TargetToDestroy(int id)
    {
        Garbage garbage;
        targetGarbages.TryGetValue(id, out garbage);
        if (garbage != null)
        {
            Singleton<EventDispatcher>.Instance.DispatchEvent("300", garbage.path, garbage.weight, garbage.belongBuildingName);
            targetGarbages.Remove(id);
            Destroy(garbage.obj);
            garbage = null;
        }
        else
        {
            Debug.LogError("error, target has no such garbage id:" + id);
        }
    }

    /// <summary>
    /// Each dictionary's keys are copied first, so a garbage's Update may change the dictionaries
    /// while a loop runs. ContainsKey skips ids that left since the copy. A garbage moved from
    /// hidden to candidate during the first loop is ticked again in the candidate loop in the same
    /// frame.
    /// </summary>
    private void Update()
    {
        if(GameCenter.Instance.IsGameFinished)
        {
            return;
        }

        List<int> hiddenIdList = new List<int>(hiddenGarbages.Keys);
        for (int i = 0; i < hiddenIdList.Count; i++)
        {
            if (hiddenGarbages.ContainsKey(hiddenIdList[i]))
            {
                hiddenGarbages[hiddenIdList[i]].Update(Time.deltaTime);
            }
        }

        List<int> candidateIdList = new List<int>(candidateGarbages.Keys);
        for (int i = 0; i < candidateIdList.Count; i++) 
        {
            if (candidateGarbages.ContainsKey(candidateIdList[i]))
            {
                candidateGarbages[candidateIdList[i]].Update(Time.deltaTime);
            }
        }

        List<int> targetIdList = new List<int>(targetGarbages.Keys);
        for (int i = 0; i < targetIdList.Count; i++)
        {
            if (targetGarbages.ContainsKey(targetIdList[i]))
            {
                targetGarbages[targetIdList[i]].Update(Time.deltaTime);
            }
        }

        
    }


    /// <summary>
    /// Returns null without searching when the city is fully collected, while the build-finish show
    /// runs, or when a Temp or Power cleaner has less than 1 ad time left. Target garbage is tried
    /// before candidates.
    /// </summary>
    public Garbage AssiginGarbageToCleaner(Cleaner cleaner)
    {
        if (Singleton<GameData>.Instance.IsCurCityGarbageAllCollected())
        {
            return null;
        }

        if (GameCenter.Instance.duringBuidFinishShow)
        {
            return null;
        }

        if (cleaner.cleanerType == CleanerType.Temp && Singleton<GameData>.Instance.curCityData.ADTempCleanerLeftTime < 1)
        {
            return null;
        }
        if (cleaner.cleanerType == CleanerType.Power && Singleton<GameData>.Instance.curCityData.ADPowerCleanerLeftTime < 1)
        {
            return null;
        }

        Garbage resultGarbage = searchTargetGarbages(cleaner);
        if (resultGarbage == null)
        {
            resultGarbage = searchCandidateGarbage(cleaner);
        }


        if (resultGarbage != null)
        {
            // Coins for cleaner ids 300 and 200 are credited when the garbage is assigned, not
            // when it is destroyed.
            if (cleaner.id == 300)
            {
                Singleton<GameData>.Instance.curCityData.SuperCoin += Singleton<GameData>.Instance.GetGarbageWorthCoin(resultGarbage.weight);
            }
            else if (cleaner.id == 200)
            {
                Singleton<GameData>.Instance.curCityData.TempCoin += Singleton<GameData>.Instance.GetGarbageWorthCoin(resultGarbage.weight);
            }
            // Links the garbage and the cleaner in both directions before any state change, so the
            // garbage already lists this cleaner when it enters GarbageTarget.
            resultGarbage.AssignCleaner(cleaner);
            cleaner.AssignGarbage(resultGarbage);
            // Only a candidate is promoted; a garbage returned from the target search is already
            // in the target dictionary and target state.
            if (resultGarbage.fsm.CurStateType == StateType.GarbageCandidate)
            {
                resultGarbage.fsm.PerformTransition(TransitionType.GarbageToTarget);
                GarbageManager.Instance.CandidateToTarget(resultGarbage.index);
            }

        }

        return resultGarbage;
    }

    /// <summary>
    /// Only cleaners with power 1 or less may join a garbage that is already targeted. It takes the
    /// first garbage, in dictionary order, that the cleaner is not on and whose weight exceeds the
    /// combined power of its cleaners. For example, weight 3 with two power-1 cleaners gives 3 &gt;
    /// 2, so it is chosen; with three cleaners, 3 &gt; 3 fails.
    /// </summary>
    private Garbage searchTargetGarbages(Cleaner cleaner)
    {
        if (cleaner.power > 1)
        {
            return null;
        }
        Garbage result = null;
        List<int> targetIdList = new List<int>(targetGarbages.Keys);
        if (targetIdList.Count > 0)
        {
            for (int i = 0; i < targetIdList.Count; i++)
            {
                Garbage garbage = targetGarbages[targetIdList[i]];
                if (garbage.cleanerList != null && garbage.cleanerList.Contains(cleaner))
                {
                    continue;
                }

                if (garbage.weight > garbage.GetCleanersPower())
                {
                    result = garbage;
                    break;
                }

            }
        }

        return result;
    }
    /// <summary>
    /// Returns the nearest candidate that passes the power and visibility filters, or null. Any
    /// candidate farther than 99999 units is never picked.
    /// </summary>
    private Garbage searchCandidateGarbage(Cleaner cleaner)
    {
        var minDis = 99999f;
        Garbage resultGarbage = null;
        List<int> candidateIdList = new List<int>(candidateGarbages.Keys);
        if (candidateIdList.Count > 0)
        {
            for (int i = 0; i < candidateIdList.Count; i++)
            {
                Garbage garbage = candidateGarbages[candidateIdList[i]];

                // A power-1 cleaner needs the idle cleaners' total power to cover the weight. A
                // stronger cleaner needs its own remaining power to cover it. Power 0 or below
                // passes both checks.
                if (cleaner.power == 1)
                {
                    if (SingletonMonoBehaviour<CleanerManager>.Instance.GetIdleCleanersPower() < garbage.weight)
                    {
                        continue;
                    }
                }
                else
                {
                    if (cleaner.power > 1 && cleaner.GetLeftPower() < garbage.weight)
                    {
                        continue;
                    }
                }



                if (garbage.belongBuildingName == "Normal")
                {
                    var viewPos = GameCenter.Instance.mainCamera.WorldToViewportPoint(garbage.obj.transform.position);
                    // Viewport coordinates run from 0 to 1 on screen, and z is the depth in front
                    // of the camera. For example, (0.5, 0.5, 10) counts as in view, while (1.2,
                    // 0.5, 10) and anything with z ≤ 0 do not.
                    bool isIn = viewPos.z > 0 && viewPos.x > 0 && viewPos.x < 1 && viewPos.y > 0 && viewPos.y < 1;
                    if (!isIn)
                    {
                        continue;
                    }
                }
                
                // Garbage belonging to a named building skips both the camera check and the
                // assigner-layer check. "Normal" garbage must pass both.
                if (PhysicsExt.CheckBoxCollider(garbage.boxCollider, 1 << LayerConfig.garbageAssignerLayer) || garbage.belongBuildingName != "Normal")
                {
                    float dis;
                    // A cleaner still in its init state has no useful position yet, so distance is
                    // measured from the player.
                    if (cleaner.fsm.CurStateType == StateType.CleanerInit)
                    {
                        dis = Vector3.Distance(garbage.obj.transform.position, GameCenter.Instance.player.obj.transform.position);
                    }
                    else
                    {
                        dis = Vector3.Distance(garbage.obj.transform.position, cleaner.obj.transform.position);
                    }

                    if (dis < minDis)
                    {
                        resultGarbage = garbage;
                        minDis = dis;
                    }
                }


            }
        }

        return resultGarbage;
    }



    /// <summary>
    /// True when any candidate passes the assigner-layer collider check. Power and camera view are
    /// not considered here.
    /// </summary>
    public bool ExistAssignerGarbage()
    {
        List<int> candidateIdList = new List<int>(candidateGarbages.Keys);
        if (candidateIdList.Count > 0)
        {
            for (int i = 0; i < candidateIdList.Count; i++)
            {
                Garbage garbage = candidateGarbages[candidateIdList[i]];
                if (PhysicsExt.CheckBoxCollider(garbage.boxCollider, 1 << LayerConfig.garbageAssignerLayer))
                {
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Calls Destroy on each garbage in all three states and empties each dictionary. Null entries
    /// are skipped.
    /// </summary>
    public void Clear()
    {
        List<int> hiddenIdList = new List<int>(hiddenGarbages.Keys);
        if (hiddenIdList.Count > 0)
        {
            for (int i = 0; i < hiddenIdList.Count; i++)
            {
                hiddenGarbages.TryGetValue(hiddenIdList[i], out Garbage garbage);
                garbage?.Destroy();
                hiddenGarbages.Remove(hiddenIdList[i]);
            }
        }
        hiddenGarbages.Clear();


        List<int> candidateIdList = new List<int>(candidateGarbages.Keys);
        if (candidateIdList.Count > 0)
        {
            for (int i = 0; i < candidateIdList.Count; i++)
            {
                candidateGarbages.TryGetValue(candidateIdList[i], out Garbage garbage);
                garbage?.Destroy();
                candidateGarbages.Remove(candidateIdList[i]);
            }
        }
        candidateGarbages.Clear();


        List<int> targetIdList = new List<int>(targetGarbages.Keys);
        if (targetIdList.Count > 0)
        {
            for (int i = 0; i < targetIdList.Count; i++)
            {
                targetGarbages.TryGetValue(targetIdList[i], out Garbage garbage);
                garbage?.Destroy();
                targetGarbages.Remove(targetIdList[i]);
            }
        }
        targetGarbages.Clear();
    }


    /// <summary>
    /// Counts only candidates and targets; hidden garbage is left out.
    /// </summary>
    public int GetCandidateAndTargetGarbageCount()
    {
        int candidateCount = 0;
        int targetCount = 0;
        if (candidateGarbages != null)
        {
            candidateCount = candidateGarbages.Count;
        }

        if (targetGarbages != null)
        {
            targetCount = targetGarbages.Count;
        }

        return candidateCount + targetCount;
    }



}
