/*
 * The loading screen. It shows a picture and possibly a tip while the scene named by
 * SceneManager.CurrentSceneName loads asynchronously, and it updates a percentage label on each
 * frame. Start picks a category first. For the prologue battle (-1), it shows the prologue image
 * with no text or progress. In the general case (0), it shows one of three random images with a
 * tip chosen by the target scene. Otherwise (positive), it shows a special, god pass or mileage
 * image numbered by the category. The chosen texture is applied at its native size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoading : SceneBase
{
    /// <summary>
    /// This is the handle that StartLoad polls until the scene has finished loading.
    /// </summary>
    AsyncOperation async = null;

    public UILabel textLabel;
    public UILabel percentLabel;
    string strPrevTip = string.Empty;

    public UITexture loadingTexture;

    public Transform TeamPanel;  
    public GameObject HeroUnitPref;    
    public GameObject GradeSpritePref;   
    public GameObject EquipUnitPref;
    public GameObject LoadingProgressText;


    #region UNITY METHOD
    


    /// <summary>
    /// These overrides are left empty, so SceneBase's enable and disable logic does not run for
    /// this scene.
    /// </summary>
    protected override void OnEnable()
    {
        // do nothing
    }

    protected override void OnDisable()
    {
        // do nothing
    }

    protected override void Start()
    {
        SetUIResolution();
        SceneManager.Instance.BlockUIInteraction();

        LoadingProgressText.SetActive(true);


        if (loadingTexture != null)
        {
            string loading_item_path;
            int loading_type = PickLoadingCategory();

            if (loading_type > 0)
            {
                loading_item_path = string.Format("Textures/Loading/Loading_Tip_{0}", loading_type);
                textLabel.text = string.Empty;
            }
            else if (loading_type == -1)
            {
                loading_item_path = "Textures/Loading/Loading_prologue";
                textLabel.text = string.Empty;
                LoadingProgressText.SetActive(false);
            }
            else
            {
                // Random.Range with ints excludes the upper bound, so this picks image 00, 01 or
                // 02.
                loading_item_path = string.Format("Textures/Loading/Loading_Tip_0{0}", UnityEngine.Random.Range(0, 3));
                textLabel.text = PickGeneralLoadingText();
            }

            // When the texture fails to load, loadingTexture keeps whatever it already showed.
            Texture t = ResourceWrapper.Load(loading_item_path) as Texture;
            if (t != null)
            {
                int height = t.height;
                int width = t.width;

                loadingTexture.mainTexture = t;
                loadingTexture.GetComponent<UITexture>().width = width;
                loadingTexture.GetComponent<UITexture>().height = height;
            }          
        }

        StartCoroutine(StartLoad(SceneManager.Instance.CurrentSceneName));

    }
    #endregion



    static Dictionary<string, int> loaded_scene = new Dictionary<string, int>();

    int PickLoadingCategory()
    {
        if (SceneManager.Instance.CurrentSceneName.Equals("SceneBattleProloguePvE"))
        {
            return -1;
        }

        // This draws 0–99. With the default of 100 the general category is always chosen; with 30
        // it is chosen about 30% of the time.
        if (UnityEngine.Random.Range(0, 100) < GameConstantSQLiteRepository.Instance.GetInt("GeneralLoadingPercent", 100))
        {
            return 0;
        }

        // This builds cumulative weights: 100 per special image, then the god pass and mileage
        // weights. With 2 special images, GodPass 50 and Mileage 0, the map is {1:100, 2:200,
        // 100:250}, so a roll of 220 picks key 100 and a roll of 150 picks key 2.
        int sum = 0;
        Dictionary<int, int> loading_category = new Dictionary<int, int>();

        int SpecialLoadingImageCount = GameConstantSQLiteRepository.Instance.GetInt("SpecialLoadingImageCount", 0);
        for (int j = 1; j <= SpecialLoadingImageCount; ++j)
        {
            sum += 100;
            loading_category.Add(j, sum);
        }

        int GodPassLoadingPercent = GameConstantSQLiteRepository.Instance.GetInt("GodPassLoadingPercent", 100);
        if (GodPassLoadingPercent > 0)
        {
            sum += GodPassLoadingPercent;
            loading_category.Add(100, sum);
        }

        int MileageLoadingPercent = GameConstantSQLiteRepository.Instance.GetInt("MileageLoadingPercent", 100);
        if (MileageLoadingPercent > 0)
        {
            sum += MileageLoadingPercent;
            loading_category.Add(200, sum);
        }

        // With no special images and both percentages at 0 or below, the code falls back to the
        // general category.
        if (sum <= 0) return 0;

        int rand = UnityEngine.Random.Range(0, sum);
        int result = 0;

        foreach (var kv in loading_category)
        {
            if (rand < kv.Value)
            {
                result = kv.Key;
                break;
            }
        }

        return result;
    }

    string PickGeneralLoadingText()
    {
        int text_id = 0;
        // The tip category follows the target scene. Scenes not listed use category 0.
        switch (SceneManager.Instance.CurrentSceneName)
        {
            case "SceneMain":
                text_id = 1;
                break;                
            case "SceneBattlePVE":
                // PvE loads use a different tip category when the player's ShowSpecialFirst flag
                // is set.
                if (GamePlayer.Instance.PVEComponent.ShowSpecialFirst == true)
                {
                    text_id = 3;
                }
                else
                {
                    text_id = 2;

                }
                break;                
            case "SceneBattleLeague":
                text_id = 4;
                break;                
            case "SceneBattleTournament":
                text_id = 5;
                break;                
            case "SceneBattleRaid":
                text_id = 6;
                break;                
            case "SceneBattleArena":
                text_id = 7;
                break;                
            case "SceneBattleSkill":
                text_id = 8;
                break;
            default:
                break;
        }

        return A.LoadingTipRepository.Instance.GetRandomLoadingTipByCategory(text_id);
    }

	IEnumerator StartLoad(string strSceneName)
	{
        async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( strSceneName );
		while (async.isDone == false)
		{
            if( percentLabel )
            {
                // "P0" formats progress as a whole percentage, so 0.45 shows as about 45%.
                percentLabel.text = async.progress.ToString("P0");
            }
			yield return null;
		}
	}
}
