/*
 * Shows one player slot in the tournament bracket. Awake puts the slot in its "not decided" look.
 * Init with a player index fills in the name, rank text, team power, profile image, the win or
 * lose mark, and the tag for the local player. An index of 0 means the slot has no player yet.
 * PlayerRank, TeamPower and MyTag are optional and are null-checked wherever they are used. Any
 * exception in Init is caught and reported in a confirm popup that names the index.
 */
using UnityEngine;
using VALMEBEX.GameLogic;
using A;
using Assets.GameClient.Script.Base;

public class TournamentPlayerUnit : MonoBehaviour
{
    public enum TournamentPlayerResult
    {
        /// <summary>
        /// Result is 0, the default, while the match is still undecided.
        /// </summary>
        NotFinished = 0,
        Win,
        Lose,
    }
    
    [SerializeField]
    UILabel PlayerName;
    [SerializeField]
    protected UILabel PlayerRank;
    [SerializeField]
    TextWithIconAligned TeamPower;
    [SerializeField]
    GameObject PlayerNotDecided;
    [SerializeField]
    ProfileThumb ProfileThumb;
    [SerializeField]
    protected GameObject Win;
    [SerializeField]
    protected GameObject Lose;

    [SerializeField]
    GameObject MyTag;

    void Awake()
    {
        PlayerName.gameObject.SetActive(false);
		if (PlayerRank != null)
		{
			PlayerRank.gameObject.SetActive (false);
		}

        if (TeamPower.IsNotNull())
        {
            TeamPower.Icon.gameObject.SetActive(false);
            TeamPower.Text.gameObject.SetActive(false);
        }

        PlayerNotDecided.SetActive(true);
        ProfileThumb.gameObject.SetActive(false);
        Win.SetActive(false);
        Lose.SetActive(false);
        if (MyTag != null)
        {
            MyTag.SetActive(false);
        }      
    }

    public virtual void Init( int tournamentPlayerIdx, TournamentPlayerResult result = TournamentPlayerResult.NotFinished)
    { 
        try
        {
            // Index 0 keeps the placeholder and hides every player detail.
            bool notPlayer = tournamentPlayerIdx == 0;
            PlayerName.gameObject.SetActive(!notPlayer);
			if (PlayerRank != null) {
				PlayerRank.gameObject.SetActive (!notPlayer);
			}

            if (TeamPower.IsNotNull())
            {
                TeamPower.Icon.gameObject.SetActive(!notPlayer);
                TeamPower.Text.gameObject.SetActive(!notPlayer);
            }

            PlayerNotDecided.SetActive(notPlayer);
            ProfileThumb.gameObject.SetActive(!notPlayer);

            Win.SetActive(result == TournamentPlayerResult.Win);
            Lose.SetActive(result == TournamentPlayerResult.Lose);

            // The tag appears only on the local player's own unit, only when that index is
            // nonzero, and only while the result is NotFinished. For example, the local player's
            // unit showing Win gets no tag.
            bool myIdx = tournamentPlayerIdx == GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx 
                && GamePlayer.Instance.TournamentComponent.MyTournamentPlayerIdx != 0
                && result == TournamentPlayerResult.NotFinished;

            if (MyTag != null)
            {
                MyTag.SetActive(myIdx);
            }  

            if (!notPlayer)
            {
                // If the lookup or any read below throws, the catch shows the error popup and
                // leaves the unit partly filled.
                TournamentSchedulePlayerInfoExtended playerInfo = GamePlayer.Instance.TournamentComponent.FindPlayerInfo(tournamentPlayerIdx);
                
                PlayerName.text = playerInfo.TEAM_NAME;
                if (PlayerRank != null)
                {
                    PlayerRank.text = GameData.UITextRepository.Instance.GetText(10826, playerInfo.Idx.ToString());
                }

                if (TeamPower.IsNotNull())
                {
                    TeamPower.Init(0, 0, GamePlayer.Instance.TournamentComponent.GetTeamPower(playerInfo.Idx).ToString("N0"));
                }

                // The URL image is used when the URL is non-empty, and the hero thumbnail is used
                // otherwise. Both dim the thumb for a loss.
                if (playerInfo.PROFILE_IMAGE.ProfileImageURL != null && playerInfo.PROFILE_IMAGE.ProfileImageURL.Length > 0)
                {
                    ProfileThumb.SetUrlThumb(playerInfo.PlayerNo, playerInfo.PROFILE_IMAGE.ProfileImageURL, result == TournamentPlayerResult.Lose ,false);
                }
                else
                {
                    ProfileThumb.SetHeroThumb(playerInfo.PlayerNo, playerInfo.PROFILE_IMAGE.ThumbnailHeroId, result == TournamentPlayerResult.Lose);
                }
            }
        }
        catch
        {
            // Code 10001 comes with the player index, so a bad index can be traced.
            SceneManager.Instance.ShowConfirmPopup(10001, "UI error in TournamentPlayerUnit: " + tournamentPlayerIdx.ToString());
        }
    }
}
