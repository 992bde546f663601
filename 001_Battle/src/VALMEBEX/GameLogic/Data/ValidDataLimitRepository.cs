namespace VALMEBEX.GameLogic.Data
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Battle;
    using VALMEBEX.Core.IO;

    /// <summary>
    /// Valid Data Limit Repository
    /// </summary>
    public class ValidDataLimitRepository
    {
        /// <summary>
        /// Datalimit container.
        /// </summary>
        private ValidDataLimit dataLimit;

        /// <summary>
        /// Prevents a default instance of the <see cref="ValidDataLimitRepository"/> class from being created.
        /// </summary>
        private ValidDataLimitRepository()
        {
        }

        /// <summary>
        /// Gets Singleton'd instance.
        /// </summary>
        public static ValidDataLimitRepository Instance
        {
            get
            {
                return Nested.instance;
            }
        }

       
        /// <summary>
        /// Gets the data limit.
        /// </summary>
        public ValidDataLimit Data
        {
            get { return this.dataLimit; }
        }

        /// <summary>
        /// The load.
        /// </summary>
        /// <param name="filePath">
        /// The file path.
        /// </param>
        public void Load(string filePath)
        {
            string text = TextFileHelper.Load(filePath, System.Text.Encoding.UTF8);
            IList<ValidDataLimit> dataLimitList = CsvParser.Parse<ValidDataLimit>(text);
            // The file must hold exactly one row; zero or several rows are rejected.
            if (dataLimitList == null || dataLimitList.Count != 1)
            {
                throw new Exception("ValidDataLimit data error");
            }

            // Until Load succeeds, Data is null.
            this.dataLimit = dataLimitList[0];
        }

        /// <summary>
        /// Private Nested class, initialize by CLR.
        /// </summary>
        private class Nested
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as BeforeFieldInit
            static Nested()
            {
            }

            internal static readonly ValidDataLimitRepository instance = new ValidDataLimitRepository();
        }
    }
}
