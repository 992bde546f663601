/*
 * Adds a stage id to ClearInfo, so clear time, heroes and reward state are kept per stage.
 */
namespace A
{
    public class StageClearInfo : ClearInfo
    {
        private int _StageId = 0;
        public int StageId
        {
            get
            {
                return this._StageId;
            }
            set
            {
                this._StageId = value;
            }
        }
    }
}
