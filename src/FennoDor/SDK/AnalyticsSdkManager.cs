/*
 * Wraps analytics calls behind a singleton. `Init` creates and initializes a listener. The
 * `LogEvent` overloads either forward only the event name to `SK.Instance.SKGet` and drop the
 * parameters, or do nothing at all. The overloads taking a string parameter or an int, two string
 * pairs, or two long pairs forward; the others, including the one taking a single long parameter,
 * do nothing.
 */
using System;
using UnityEngine;

namespace FennoDor.SDK
{
    public class AnalyticsSdkManager : Singleton<AnalyticsSdkManager>
    {

        public void Init()
        {
        // The listener is held only in this local variable.
        AnalyticsListener listener = new AnalyticsListener();
        listener.Init();
        }

        public void LogEvent(string name)
        {
            // Any exception thrown by the call is caught and only logged, so it never reaches the
            // caller.
            try
            {
                  SK.Instance.SKGet(name, null);
            }
            catch (Exception e)
            {
                Debug.Log("统计语法错误");
            }
        }

        public void LogEvent(string name, string parameterName, long parameterValue)
        {
           
        
        }

        public void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name);
        }

        public void LogEvent(string name, string parameterName1, string parameterValue1, string parameterName2, string parameterValue2)
        { 
        
        
              LogEvent(name);
        }

        public void LogEvent(string name, string parameterName1, long parameterValue1, string parameterName2, long parameterValue2) 
        { 
        
           
             LogEvent(name);
        }

        public void LogEvent(string name, string parameterName1, long parameterValue1, string parameterName2, long parameterValue2, string parameterName3, long parameterValue3)
        {
    
        }

        public void LogEvent(string name, string parameterName1, long parameterValue1, string parameterName2, long parameterValue2, string parameterName3, double parameterValue3)
        {
            
        }

        public void LogEvent(string name, string parameterName1, long parameterValue1, string parameterName2, long parameterValue2, string parameterName3, long parameterValue3, string parameterName4, long parameterValue4)
        {

        }

        public void LogEvent(string name, string parameterName, int parameterValue)
        {
            LogEvent(name);
        }

        public void LogEvent(string name, string parameterName, double parameterValue)
        {

        }

    }
}
