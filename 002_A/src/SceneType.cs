/// <summary>
/// Scenes that SceneManager loads by their name.
/// </summary>
public enum SceneType
{
	SceneLoading,
	SceneMain,
	SceneRaid,
	SceneTournament,
}
