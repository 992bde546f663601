/*
 * Pairs a stat type code with a float value, using the lower-case property names as they stand.
 */
namespace A
{
    public class StatValueInfo
    {
        private int _statType = 0;
        public int statType
        {
            get
            {
                return this._statType;
            }
            set
            {
                this._statType = value;
            }
        }

        private float _value = 0;
        public float value
        {
            get
            {
                return this._value;
            }
            set
            {
                // Inside this setter, value is the implicit setter parameter, not the property, so
                // this assigns the incoming number to the field.
                this._value = value;
            }
        }
    }
}
