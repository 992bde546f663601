/*
 * Tracks a hero's current order in a timed value that starts out null, and keeps behavior objects
 * per order. Each OrderBehavior subclass wraps the hero and supplies Execute.
 */
using System.Collections.Generic;
using VALMEBEX.GameLogic.Character;

namespace Battle
{
  public partial class OrderTracker
  {
    private IDictionary<HeroOrder, OrderBehavior> _behaviors;
    private TimedEffect<HeroOrder> _finiteStateMachine;
    private Hero2 owner;

    public OrderTracker (Hero2 h)
    {
      _finiteStateMachine = null;
      owner = h;
      CreateBehaviors ();
    }

    public HeroOrder CurrentOrder
    {
      get {
        // Until an order is set the timed value is null, and HeroOrder.None is reported.
        if ( _finiteStateMachine != null)
        {
          return _finiteStateMachine.Value;
        }

        return HeroOrder.None;
      }
    }
  }
  internal abstract class OrderBehavior
  {
    private Hero2 hero;

    protected OrderBehavior (Hero2 h)
    {
      hero = h;
    }

    public abstract void Execute ();

    /// <summary>
    /// Subclasses get read-only access, and the hero is fixed at construction.
    /// </summary>
    protected Hero2 Hero { get { return hero; } }
  }
  internal partial class ChaseOnlyOrderBehavior : OrderBehavior
  {
    public ChaseOnlyOrderBehavior (Hero2 h) : base(h)
    {
    }
  }
  internal partial class GuardOrderBehavior : OrderBehavior
  {
    public GuardOrderBehavior (Hero2 h) : base(h)
    {
    }
  }
  internal partial class HoldOrderBehavior : OrderBehavior
  {
    public HoldOrderBehavior (Hero2 h) : base(h)
    {
    }
  }
}
