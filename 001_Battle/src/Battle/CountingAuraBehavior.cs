/*
 * Aura behavior that holds an integer count, starting at 0, alongside its aura effect lists.
 */
namespace Battle {
internal class CountingAuraBehavior : Battle.AuraBehavior {
    private int count;
    public CountingAuraBehavior(Battle.Hero2 source, int priority, int index, VALMEBEX.GameLogic.Data.AuraPassiveExecutionData data) : base(source, priority, index, data) {
    }
}
}
