using System;

/// <summary>
/// 다른 플레이어의 정보
/// </summary>
public class OtherPlayerInfo
{
	/// <summary>
	/// 계정 번호 
	/// </summary>
	public int AccountNo { get; set; }

	/// <summary>
	/// 다른 플레이어 이름 
	/// </summary>
	public string UserName { get; set; }

	/// <summary>
	/// 리그 등급 
	/// </summary>
	public int LeagueGrade { get; set; }

	/// <summary>
	/// 섬네일 용병 ID 
	/// </summary>
	public int ThumbnailHeroId { get; set; }

	/// <summary>
	/// 마지막 접속 시간 
	/// </summary>
	public int LastConnect { get; set; }

	/// <summary>
	/// 마지막 접속 시간 
	/// </summary>
	public DateTime LastConnectServerDateTime
	{
		// Converts the stored Unix timestamp on every read; nothing is cached.
		get { return VALMEBEX.GameLogic.Services.TimeService.UnixTimeStampToServerTime(LastConnect); }
	}
	
	/// <summary>
	/// 랭킹 
	/// </summary>
	public int Rank { get; set; }

	/// <summary>
	/// Network Player Session Number 가져온다
	/// </summary>
	public ulong NPSN { get; set; }

	/// <summary>
	/// 프로필 이미지 URL
	/// </summary>
	public string ProfileImageURL { get; set; }

	/// <summary>
	/// A positive Rank is taken to mean the full record is loaded; zero or negative means partial
	/// info.
	/// </summary>
	public bool InfoFullLoaded()
	{
		return Rank > 0;
	}
}
