/*
 * A pooled garbage piece with a rigidbody and collider. StartShowAnimation pops it in from zero
 * scale and throws it with gravity, enabling the collider only after the scale tween ends.
 * ResrtInfo and HideObj put it back at rest. Awake caches the materials of the first child that
 * has a MeshRenderer, and ResrtInfo resets their dissolve value.
 */
using DG.Tweening;
using AlbeRex;
using System;
using UnityEngine;

public class SLGarbageBuriedItem : MonoBehaviour
{
    Rigidbody _rig;
    Collider _collider;
    [NonSerialized] public Material[] mMaterials;
    private void Awake()
    {
        _rig = transform.GetComponent<Rigidbody>();
        _collider = transform.GetComponent<Collider>();
        foreach (Transform child in transform)
        {
            MeshRenderer r = child.GetComponent<MeshRenderer>();
            if (r != null)
            {
                // Renderer.materials returns this renderer's own instances, so dissolve changes
                // affect only this piece.
                mMaterials = r.materials;
                break;
            }
        }
        // The collider stays off until the piece is shown and fully scaled.
        _collider.enabled = false;

    }

    public void StartShowAnimation(SLGarbageDealType type =SLGarbageDealType.buried)
    {
        transform.localScale = Vector3.zero;
        switch (type)
        {
            case SLGarbageDealType.buried:
                transform.localPosition = Vector3.zero;
                break;
                case SLGarbageDealType.compress:
                // Compress pieces start at a fixed local offset and grow only to half size.
                transform.localPosition = new Vector3(7, 3, 3);
                break;
        }
        _collider.enabled = false;
        transform.DOScale(type==SLGarbageDealType.buried?Vector3.one:Vector3.one/2f, 0.3f).SetEase(Ease.Linear).OnComplete(()=> {
            _collider.enabled = true;
        });
        _rig.useGravity = true;
        switch (type)
        {
            case SLGarbageDealType.buried:
                // The integer overload of Range excludes its maximum, so x is a whole number from
                // -3 to 2, and z is 4 to 6 forward.
                _rig.velocity = new Vector3(UnityEngine.Random.Range(-3, 3), 0, UnityEngine.Random.Range(4f, 6f));
                break;
            case SLGarbageDealType.compress:
                _rig.velocity = new Vector3(0, 0, UnityEngine.Random.Range(0f, 1f));
                break;
        }
    }

    /// <summary>
    /// true turns off both collider and gravity; false turns both on.
    /// </summary>
    public void CloseColliderAndGravaty(bool isClose)
    {
        _collider.enabled = !isClose;
        _rig.useGravity = !isClose;
    }

    public void ResrtInfo()
    {
        foreach (Material m in mMaterials)
        {
            m.SetFloat("_DissolveAmount", 0f);
        }
        CloseColliderAndGravaty(true);
        _rig.velocity = Vector3.zero;
    }

    public void HideObj()
    {
        _rig.useGravity = false;
        _collider.enabled = false;
        gameObject.SetActive(false);
    }
}
