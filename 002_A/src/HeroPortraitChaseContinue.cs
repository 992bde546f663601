/*
 * Hero portrait variant that, after the base setup, detaches the status handlers, shows grade
 * stars, overrides the grade frame sprite and draws dead heroes with DeadShader.
 */
using VALMEBEX.GameLogic.Character;
using VALMEBEX.GameLogic.Logic;
using UnityEngine;

public class HeroPortraitChaseContinue : HeroPortrait
{
    [SerializeField]
    private UIGrid heroGradeGrid;
    [SerializeField]
    private GameObject[] heroGradeStars;

    public override void Initialize(HeroActor actor, SceneBattle parentScene, bool bAce = false)
    {
        base.Initialize(actor, parentScene, bAce);

        // These are detached right after base initialization, so status changes do not reach this
        // portrait through these two handlers.
        actor.StatusAdded -= actor_StatusAdded;
        actor.StatusRemoved -= actor_StatusRemoved;

        DrawGradeStar(actor.Grade);

        if (!actor.IsAlive)
        {
            Portrait.shader = DeadShader;
        }
    }

    protected override void DrawGradeFrame(int grade)
    {
        if (Grade != null)
        {
            // Grade 3 gives CBT_Base/HeroFaceFrame_03; the 0 is literal, so grade 10 would give
            // _010.
            string grade_symbol = string.Format("CBT_Base/HeroFaceFrame_0{0}", grade);
            NGUIService.SetUISprite("NewGameUI", grade_symbol, Grade, false);
       }
    }

    private void DrawGradeStar(int grade)
    {
        if (heroGradeGrid == null || heroGradeStars == null)
            return;

        heroGradeGrid.gameObject.SetActive(true);
        for (int i=0 ; i< heroGradeStars.Length ; i++)
        {
            // Shows the first grade stars: with 5 stars and grade 3, stars 0 to 2 turn on and 3
            // and 4 turn off. Reposition then lays out the grid again for the changed set.
            heroGradeStars[i].SetActive((i < grade));
        }

        heroGradeGrid.Reposition();
    }
}
