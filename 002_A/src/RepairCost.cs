/// <summary>
/// The cost part of an elevation or grade-up reply.
/// </summary>
public class RepairCost
{
}
