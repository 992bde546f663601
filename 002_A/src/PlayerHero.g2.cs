using Assets.GameClient.Script.Data.DataRepository;

public partial class PlayerHero
{
    /// <summary>
    /// Count of the rune piece of this grade and type, looked up by its common object id (the key
    /// the piece lists use); 0 when no piece row matches.
    /// </summary>
    public int GetRunePieceCount(int grade, int type)
    {
        CommonObjectTableCSV piece = CommonObjectTableRepository.Instance.FindRunePiece(type, grade);
        return (piece != null) ? GetRunePieceCount(piece.ObjectId) : 0;
    }
}
