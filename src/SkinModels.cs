/*
 * Skin preview on a rotating cylinder. ShowModelWithType activates the single model at 1-based id
 * in the list for the given type and hides every other model. The three pointer handlers take
 * BaseEventData and rotate the cylinder around z by each horizontal pointer delta.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Spine.Unity;

public class SkinModels : MonoBehaviour
{
    public Transform mCylinder;

    public List<GameObject> mCarSkins = new List<GameObject>();
    public List<SkinModelAniControl> mManSkins = new List<SkinModelAniControl>();

    private Tweener _animation;
    
    private Vector2 _lastPos;
    public void ShowModelWithType(SkinItemType type,int id)
    {
        for (int i = 0 ; i< mCarSkins.Count; i++)
        {
            // Example: type Car with id 3 shows only mCarSkins[2] and hides every man model.
            mCarSkins[i].SetActive(type == SkinItemType.Car && i == id - 1);
        }
        
        for (int i = 0 ; i< mManSkins.Count; i++)
        {
            mManSkins[i].gameObject.SetActive(type == SkinItemType.Man&&(i == (id -1)));
            // Hidden man models get OnSelected(false), which stops their loop coroutine.
            mManSkins[i].OnSelected(type == SkinItemType.Man&&(i == (id -1)));
        }
    }

    public void OnTriggerBegin(BaseEventData data)
    {
        _lastPos = data.currentInputModule.input.mousePosition;
    }

    public void OnTrigger(BaseEventData data)
    {
        var newPos = data.currentInputModule.input.mousePosition;
        // The pixel delta is used as degrees: a 30 px drag to the right turns the cylinder by -30°
        // around z.
        var angle = (newPos  - _lastPos).x;
        _lastPos = newPos;
        
       
        DoRotate(angle);
    }

    public void OnTRiggerEnd(BaseEventData data )
    {
        // The last delta before release is applied as well, so the final movement is not lost.
        var newPos = data.currentInputModule.input.mousePosition;
        var angle = (newPos - _lastPos).x;
        DoRotate(angle);
        _lastPos = newPos;
    }
    
    private void DoRotate(float angle)
    {
        // Completing the previous tween stops overlapping rotations without losing its turn;
        // LocalAxisAdd keeps adding to the current angle.
        if (_animation != null)
            _animation.Kill(true);
        
        // The 0.1 s tween uses unscaled time, so the model still rotates while Time.timeScale is
        // 0.
        _animation = mCylinder.DOLocalRotate(new Vector3(0, 0, -angle), 0.1f, RotateMode.LocalAxisAdd).SetUpdate(true)
            .OnComplete((() =>
            {
            }));
    }
}
