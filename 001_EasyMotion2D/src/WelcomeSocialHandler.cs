/*
 * Holds a social item template and a list of socials; Start does nothing.
 */
using UnityEngine;

public class WelcomeSocialHandler : MonoBehaviour
{
    [SerializeField]
    private SocialBase m_TemplateItem;
    [SerializeField]
    private SocialData[] m_AddSocials;

    private void Start()
    {
    }
}
