using VALMEBEX.GameLogic.Data;

public partial class SpecterChaseEnemySetRepository : SQLiteRepository<int, SpecterChaseEnemySetCSV>, IDataRepository
{
    private SpecterChaseEnemySetRepository()
        : base()
    {
    }

    /// <summary>
    /// Singleton used by the group repository to find sets and build hero settings.
    /// </summary>
    public static SpecterChaseEnemySetRepository Instance
    {
        get
        {
            return SpecterChaseEnemySetRepository.Nested.instance;
        }
    }

    /// <summary>
    /// Lazy creation on first access of Instance, through the nested static constructor.
    /// </summary>
    private class Nested
    {
        internal static readonly SpecterChaseEnemySetRepository instance;

        static Nested()
        {
            SpecterChaseEnemySetRepository.Nested.instance = new SpecterChaseEnemySetRepository();
        }
    }
}
