/*
 * Groups the three skill buttons. It initializes each one, starts a cooldown on all three whenever
 * any one is used, and shows or hides them together, optionally sliding them in one after another.
 */
using DG.Tweening;
using UnityEngine;

public class SkillButtonManager : MonoBehaviour
{
    [SerializeField] [Header("Skill Buttons")]
    private SkillButton skill_dropGiant;
    [SerializeField] private SkillButton skill_raiseWall;
    [SerializeField] private SkillButton skill_coinShower;

    public SkillButton SkillDropGiant { get { return skill_dropGiant; } }
    public SkillButton SkillRaiseWall { get { return skill_raiseWall; } }
    public SkillButton SkillCoinShower { get { return skill_coinShower; } }

    public void Initialize()
    {
        skill_dropGiant.Initialize();
        skill_raiseWall.Initialize();
        skill_coinShower.Initialize();

        skill_dropGiant.OnButtonClickEvent += OnButtonClickListener;
        skill_raiseWall.OnButtonClickEvent += OnButtonClickListener;
        skill_coinShower.OnButtonClickEvent += OnButtonClickListener;
        
        // With tutorials on, the buttons show only from level 2 and only once the skill coin is
        // collected. With tutorials off, their visibility is left as it is.
        if (TutorialManager.TutorialsEnabled)
        {
            SetSkillButtonsState(MSingletonMonoBehaviour<Progression>.Instance.CurrentLevel >= 2 && SavedDataManager.playerSave.skillCoinCollected);
        }    
    }

    /// <summary>
    /// Any use locks all three buttons for the same one-second cooldown.
    /// </summary>
    private void OnButtonClickListener(PlayerResourceType resourcesType)
    {
        skill_dropGiant.StartCooldown();
        skill_raiseWall.StartCooldown();
        skill_coinShower.StartCooldown();
    }
    
    /// <summary>
    /// Showing the buttons sets skillButtonUnlocked, and hiding them never clears it. With
    /// animation, each button starts at x 200 and slides in, with starts 0, 0.08 and 0.16 seconds
    /// apart.
    /// </summary>
    public void SetSkillButtonsState(bool show, bool doAnimation = false)
    {
        if (!SavedDataManager.playerSave.skillButtonUnlocked && show)
        {
            SavedDataManager.playerSave.skillButtonUnlocked = true;
        }

        skill_dropGiant.gameObject.SetActive(show);
        skill_raiseWall.gameObject.SetActive(show);
        skill_coinShower.gameObject.SetActive(show);
        
        if (show && doAnimation)
        {
            skill_dropGiant.transform.SetLocalPosX(200f);
            skill_raiseWall.transform.SetLocalPosX(200f);
            skill_coinShower.transform.SetLocalPosX(200f);
            
            skill_dropGiant.transform.DOLocalMoveX(0f, 0.3f);
            skill_raiseWall.transform.DOLocalMoveX(0f, 0.3f).SetDelay(0.08f);
            skill_coinShower.transform.DOLocalMoveX(0f, 0.3f).SetDelay(0.16f);
        }
    }
}
