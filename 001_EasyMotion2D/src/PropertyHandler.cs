/*
 * Applies a one-time check at Awake, keyed on the PlayerPrefs integer named by m_PropertyName.
 * When it is nonzero, every UITweener on each listed tween object is disabled and each listed
 * remove object's GameObject is destroyed. A missing key reads as 0, so nothing changes, and null
 * array entries are skipped. The prefs are read only at Awake, so a later change has no effect on
 * this instance.
 */
using UnityEngine;

    public class PropertyHandler : MonoBehaviour
    {
        [SerializeField]
        private string m_PropertyName = string.Empty;
        [SerializeField]
        private Transform[] m_ArrTweenObject;
        [SerializeField]
        private Transform[] m_ArrRemoveObject;

        private void Awake()
        {
            OnPropertyChanged();
        }

        private void OnDestroy()
        {
        }

        private void OnPropertyChanged()
        {
            int val = PlayerPrefs.GetInt(m_PropertyName, 0);
            if (val != 0)
            {
                if (m_ArrTweenObject != null)
                {
                    for (int i = 0; i < m_ArrTweenObject.Length; i++)
                    {
                        if (m_ArrTweenObject[i] != null)
                        {
                            UITweener[] arrTweenFop = m_ArrTweenObject[i].GetComponents<UITweener>();
                            if (arrTweenFop != null)
                            {
                                for (int j = 0; j < arrTweenFop.Length; j++)
                                {
                                    if (arrTweenFop[j] != null)
                                    {
                                        arrTweenFop[j].enabled = false;
                                    }
                                }
                            }
                        }
                    }
                }
                if (m_ArrRemoveObject != null)
                {
                    for (int i = 0; i < m_ArrRemoveObject.Length; i++)
                    {
                        if (m_ArrRemoveObject[i] != null)
                        {
                            // Unity destroys the object at the end of the frame, so it still
                            // exists for the rest of this loop.
                            Destroy(m_ArrRemoveObject[i].gameObject);
                        }
                    }
                }
            }
        }
    }
