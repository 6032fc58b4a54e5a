/*
 * Holds a global counter that wraps to 1 when set above 1000000; for example, setting 1000001
 * stores 1.
 */
using UnityEngine;

namespace FennoDor.TimerTween
{
    internal class TimerGlobal
    {
        private static int counter = 0;
        public static int Counter { get { return counter; }set
            {
                if(value > 1000000)
                {
                    value = 1;
                }
                counter = value;
            } }
    }

}
