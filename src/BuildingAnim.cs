/*
 * Scales the object up from zero when it starts, feeding a TimerTween value run from 0 to 1 over
 * one second into a uniform local scale, then setting the scale exactly to one on completion.
 */
using FennoDor.TimerTween;
using UnityEngine;

public class BuildingAnim : MonoBehaviour
{
    private void Start()
    {
           this.gameObject.transform.localScale = Vector3.zero;
           TimerTween.Value(0,1,1f,(float v)=>
            {
                this.gameObject.transform.localScale = new Vector3(v,v,v);
            },()=>
            {
                this.gameObject.transform.localScale = Vector3.one;
            }).Start();
    }

}
