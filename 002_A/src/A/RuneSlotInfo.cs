/*
 * Describes one rune slot: its index, the hero and rune placed in it, the rune's stat value, grade
 * and type, and a Use value. Each property only reads or writes its field, with 0 as the default.
 */
namespace A
{
    public class RuneSlotInfo
    {
        private int _Idx = 0;
        public int Idx
        {
            get
            {
                return this._Idx;
            }
            set
            {
                this._Idx = value;
            }
        }

        private int _HeroId = 0;
        public int HeroId
        {
            get
            {
                return this._HeroId;
            }
            set
            {
                this._HeroId = value;
            }
        }

        private int _RuneId = 0;
        public int RuneId
        {
            get
            {
                return this._RuneId;
            }
            set
            {
                this._RuneId = value;
            }
        }

        /// <summary>
        /// The only float in this class, so fractional stat values are kept as received.
        /// </summary>
        private float _RuneStatValue = 0;
        public float RuneStatValue
        {
            get
            {
                return this._RuneStatValue;
            }
            set
            {
                this._RuneStatValue = value;
            }
        }

        /// <summary>
        /// An int rather than a bool; this class gives no meaning to its values.
        /// </summary>
        private int _Use = 0;
        public int Use
        {
            get
            {
                return this._Use;
            }
            set
            {
                this._Use = value;
            }
        }

        /// <summary>
        /// Stored on the slot next to RuneId; nothing here looks the grade or type up from the rune
        /// id.
        /// </summary>
        private int _RuneGrade = 0;
        public int RuneGrade
        {
            get
            {
                return this._RuneGrade;
            }
            set
            {
                this._RuneGrade = value;
            }
        }

        private int _RuneType = 0;
        public int RuneType
        {
            get
            {
                return this._RuneType;
            }
            set
            {
                this._RuneType = value;
            }
        }
    }
}
