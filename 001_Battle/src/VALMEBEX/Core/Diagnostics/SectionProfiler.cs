using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace VALMEBEX.Core.Diagnostics {

    /// <summary>
    /// A simple class to measure the performance of a code module.
    /// </summary>
    [ComVisible(false)]
    public class SectionProfiler : Stopwatch, IDisposable {


        /// <summary>
        /// Initializes a new instance of the <see cref="SectionProfiler"/> class.
        /// </summary>
        /// <param name="sectionName">Name of the code section.</param>
        public SectionProfiler(String sectionName) {
            // Times a using block: the watch starts here and stops in Dispose.
            this.sectionName = sectionName;
            this.Start();
        }


        /// <summary>
        /// Finalizes an instance of the <see cref="SectionProfiler" /> class.
        /// </summary>
        ~SectionProfiler() {
            // Reached only if Dispose was never called, so the timing is never printed on this
            // path.
            Dispose(false);
        }


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            // Stop comes before the read so the printing itself isn't timed.
            this.Stop();
            // ElapsedTicks are Stopwatch ticks, whose length depends on Stopwatch.Frequency, not
            // on TimeSpan ticks.
            Console.WriteLine("{0}: elapsed {1} ticks / {2} ms", this.sectionName,
                this.ElapsedTicks, this.ElapsedMilliseconds);
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting managed resources.
        /// </summary>
        /// <param name="disposing">True if disposing managed resources.</param>
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                this.sectionName = null;
            }
        }
    	
    	private String sectionName;
    }

}
