
/*
 * Shows a hero's biography from the client hero table and initialises an optional tag widget with
 * the same hero ID. The biography label keeps its old text when the table has no entry.
 */
using UnityEngine;

public class HeroInfoPopupBiographyUI : MonoBehaviour
{
    [SerializeField]
    private UILabel Biography;

    [SerializeField]
    private Transform TagUIPosition;

    [SerializeField]
    private HeroTagUIBase TagUI;
    
    private void Awake()
    {
       
    }

    public void Init(int heroId)
    {
        HeroClientCSV heroClientCSV = HeroClientCSVRepository.Instance.Find(heroId);
        if (heroClientCSV != null)
        {
            this.Biography.text = heroClientCSV.story;
        }

        if (this.TagUI != null)
        {
            this.TagUI.Init(heroId);
        }
        
    }
}
