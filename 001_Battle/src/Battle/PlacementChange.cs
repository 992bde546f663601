/*
 * A value record of one entity's placement in a frame: its position, facing direction and current
 * speed. Equals requires all four properties to match, and GetHashCode folds those same four in
 * the same order, so a placement can act as a set or dictionary key. Mirror gives the copy seen
 * from the opposing side and keeps the id and speed.
 */
using System;
using UnityEngine;
using VALMEBEX.GameLogic.Logic;

namespace Battle
{
	public struct PlacementChange : System.IEquatable<PlacementChange>, IMirrorable<PlacementChange>
	{
		#region IEquatable implementation

		private EntityId entityId;
		private UnityEngine.Vector2 position;
		private UnityEngine.Vector2 direction;
		private float currentSpeed;

		public VALMEBEX.GameLogic.Logic.EntityId EntityId
		{
			get
			{
				return this.entityId;
			}
			set
			{
				this.entityId = value;
			}
		}

		public UnityEngine.Vector2 Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}

		public UnityEngine.Vector2 Direction
		{
			get
			{
				return this.direction;
			}
			set
			{
				this.direction = value;
			}
		}

		public float CurrentSpeed
		{
			get
			{
				return this.currentSpeed;
			}
			set
			{
				this.currentSpeed = value;
			}
		}

		public override bool Equals( object obj )
		{
			// Null, or any object that is not a boxed PlacementChange, gives false; otherwise the
			// object is unboxed and passed to the typed Equals.
			if( !( obj is PlacementChange ) )
			{
				return false;
			}
			return this.Equals( ( PlacementChange )obj );
		}

		/// <summary>
		/// Starting from 0, the first step leaves just the EntityId hash. Each later step
		/// multiplies by 397 and XORs in the next hash, so an id hash of 1 and a position hash of 2
		/// give 1*397 ^ 2 = 399.
		/// </summary>
		public override int GetHashCode()
		{
			int num = 0;
			num = num * 397 ^ this.EntityId.GetHashCode();
			num = num * 397 ^ this.Position.GetHashCode();
			num = num * 397 ^ this.Direction.GetHashCode();
			return num * 397 ^ this.CurrentSpeed.GetHashCode();
		}

		public bool Equals( PlacementChange other )
		{
			return (this.EntityId == other.EntityId) && this.Position == other.Position && this.Direction == other.Direction && this.CurrentSpeed == other.CurrentSpeed;
		}

		#endregion

		/// <summary>
		/// The same change seen from the opposing side: position and direction turn a half turn.
		/// </summary>
		public PlacementChange Mirror()
		{
			return new PlacementChange
			{
				EntityId = this.EntityId,
				Position = VALMEBEX.Core.NMath.MathHelper.Mirror(this.Position),
				Direction = VALMEBEX.Core.NMath.MathHelper.Mirror(this.Direction),
				CurrentSpeed = this.CurrentSpeed,
			};
		}
	}
}
