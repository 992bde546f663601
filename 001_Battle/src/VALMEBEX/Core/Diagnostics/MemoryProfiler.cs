using System;
using System.Runtime.InteropServices;

namespace VALMEBEX.Core.Diagnostics {

    /// <summary>
    /// A simple class to measure the performance of a code module.
    /// </summary>
    [ComVisible(false)]
    public class MemoryProfiler : IDisposable {


        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryProfiler"/> class.
        /// </summary>
        /// <param name="sectionName">Name of the code section.</param>
        public MemoryProfiler(String sectionName) {
            // Measures managed heap growth across a using block: the total is read once here and
            // once in Dispose.
            this.sectionName = sectionName;
            // false means no collection is forced, so the delta also counts garbage not yet
            // collected and can be negative if a collection happens in between.
            this.startMemory = GC.GetTotalMemory(false);
        }


        /// <summary>
        /// Finalizes an instance of the <see cref="MemoryProfiler" /> class.
        /// </summary>
        ~MemoryProfiler() {
            // Reached only if Dispose was never called; nothing is printed on this path.
            Dispose(false);
        }


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose() {
            this.finishMemory = GC.GetTotalMemory(false);
            // Printed as "name - Memory: start --> finish : delta", e.g. 1000 --> 1500 : 500.
            Console.WriteLine("{0} - Memory: {1} --> {2} : {3}", this.sectionName,
                this.startMemory, this.finishMemory, (this.finishMemory - this.startMemory));
            Dispose(true);
            // After the report, the finalizer has nothing more to do.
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


        private long startMemory;
        private long finishMemory;
        private String sectionName;
    }

}
