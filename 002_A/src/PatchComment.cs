/*
 * Shows a set of messages one at a time in shuffled order, moving to the next once the interval
 * given to SetComments has passed. The Comment getter drives the timing: every read calls
 * UpdateCurrent, so the message advances only when it is read. Without repeat the last message
 * stays on screen; with repeat the sequence wraps to the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PatchComment {
	private List<string> comments = null;
	private int commentsLength = 0;
	private bool repeatComment = false;
	private long lastms = 0;
	private int current = -1;
	private int changems = 5000;

	public PatchComment()
	{}

	public string Comment {
		get{
			UpdateCurrent();

			if( this.comments != null && this.current >= 0 && this.current < this.comments.Count )
				return this.comments[ this.current ];
			else
				return string.Empty;
		}
	}

	public void SetComments( string[] newComments, float time = 7.5f, bool repeat = false )
	{
		this.comments = new List<string>( newComments );

		// shuffle
		Random random = new Random();
		this.commentsLength = this.comments.Count;
		for( int i = 0; i< this.comments.Count; ++i )
		{
			// Swaps each position with a random position anywhere in the list.
			int j = random.Next(commentsLength) % commentsLength;

			if( i != j )
			{
				var temp = this.comments[i];
				this.comments[i] = this.comments[j];
				this.comments[j] = temp;
			}
		}

		this.current = 0;
		// For example, the default 7.5 s gives 7500 ms between changes.
		this.changems = (int)( time * 1000 );
		this.repeatComment = repeat;

		UpdateCurrent( true );
	}
	
	private void UpdateCurrent( bool init = false )
	{
		// A tick is 100 ns, so dividing by 10000 gives milliseconds.
		long curms = System.DateTime.Now.Ticks / 10000;

		if( init )
		{
			this.lastms = curms;
			this.current = 0;
			return;
		}

		// Advances at most one step per read however long the gap. With a 7.5 s interval, a read
		// after 20 s moves only one message on.
		if( ( curms - this.lastms ) > this.changems )
		{
			this.lastms = curms;
			++this.current;

			if( this.current >= this.commentsLength )
			{
				this.current = this.repeatComment ? 0 : this.commentsLength - 1;
			}
		}
	}
}
