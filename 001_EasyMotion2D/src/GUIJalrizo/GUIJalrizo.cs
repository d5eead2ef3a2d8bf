/*
 * A base class for drawable GUI objects with empty Draw and Dispose, and a controller that moves a
 * win sum to its new total over one second in OnGUI repaint passes, reporting each value to an
 * update callback and then calling an end callback.
 */
using System;
using UnityEngine;

namespace GUIJalrizo
{
    public abstract class GUIObj: IDisposable
    {
        public virtual void Draw()
        {
        }

        public virtual void Dispose()
        {

        }

        internal object Tag;
    }

    public class SlotMashineWinController
    {
        float m_step_time = 1;
        float m_step_length = 0.02f;         
        int m_step_acceleration_number = 20;
        int m_step_counter = 1;
        float m_start_time;        
        ElementBase.ClickEventDelegate m_endGameDelegate;
        ElementBase.ClickEventDelegate m_onUpdateContentDelegate;                         
        int m_steep_number;
        int m_start_sum;
        int m_end_sum;
        internal bool IsActive;
                                    


        internal SlotMashineWinController (int winsum, int addWinSum, ElementBase.ClickEventDelegate _endDelegate, ElementBase.ClickEventDelegate _updateContentDelegate)
        {                                                             
            m_endGameDelegate = _endDelegate;
            m_start_sum = winsum;
            m_end_sum = winsum + addWinSum;
            // The step is one twentieth of the change, rounded up and kept at least 1 in size with
            // the change's sign. Example: 100 plus 45 gives ceil(2.25) = 3, so the sum goes 103,
            // 106 and so on up to 145; 100 plus -45 gives ceil(-2.25) = -2.
            m_steep_number =(int)Mathf.Ceil ((m_end_sum - m_start_sum) / (float)m_step_acceleration_number);
            if(m_steep_number < 0)
            {                
                m_steep_number = Mathf.Clamp(m_steep_number, m_end_sum-m_start_sum, -1);
            }
            else {
                m_steep_number = Mathf.Clamp(m_steep_number, 1, m_end_sum-m_start_sum);
            }
            // Twenty steps over one second means one step every 0.05 seconds.
            m_step_length = m_step_time / m_step_acceleration_number;
                                  
            if (World.UseDebugLog)
                Debug.LogError("start_sum = " + winsum + " end_sum=" + m_end_sum + " step_sum="+m_steep_number);
                                                                                                
            m_onUpdateContentDelegate = _updateContentDelegate;
            IsActive = true;
            
        }
                      
        void UpdateContent()
        {
            // The value is capped at the end sum, and the update callback is dropped once it has
            // reported that sum.
            m_start_sum += m_steep_number;
            if(m_steep_number > 0)
            {                                        
              if (m_start_sum >= m_end_sum)
                m_start_sum = m_end_sum;
            }
            else
            {
                if(m_start_sum <= m_end_sum)
                  m_start_sum = m_end_sum;    
            }
            if (m_onUpdateContentDelegate != null)
            {              
              m_onUpdateContentDelegate(m_start_sum, null);
              if (m_start_sum == m_end_sum)
                m_onUpdateContentDelegate = null;
            }
        }

        internal void Draw()
        {            
            // Draw must run from OnGUI; only repaint events advance the count, so the other GUI
            // events in a frame do not.
            if (!IsActive || UnityEngine.Event.current.type != EventType.Repaint)
            return;
          
            // Zero means not started: the first repaint records the start time.
            if (m_start_time == 0)
                m_start_time = Time.time;
          
            // After one second, the final sum is reported if it was not reported yet, the end
            // callback runs and the controller deactivates.
            if ((Time.time - m_start_time) > m_step_time)
            {
                if (m_onUpdateContentDelegate != null)
                {
                    m_onUpdateContentDelegate(m_end_sum, null);
                    m_onUpdateContentDelegate = null;
                }
                m_endGameDelegate(null, null);
                IsActive = false;
            }
            
            if ((Time.time - m_start_time) >= (m_step_length * m_step_counter)) {
                UpdateContent();         
                m_step_counter++;
            }
        }        
    }

}
