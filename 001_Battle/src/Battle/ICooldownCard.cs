/*
 * A card contract with a readiness check, refresh and commit steps, and a count query.
 */
namespace Battle {
    public interface ICooldownCard
    {
        bool IsReady();

        void Refresh();

        void Commit();

        int GetCount();
    }
}
