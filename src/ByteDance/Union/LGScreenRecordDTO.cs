/*
 * Declares screen recording options whose only stored state is the Operate property holding an
 * LGScreenRecordOperate.
 */
namespace ByteDance.Union
{
    public sealed class LGScreenRecordDTO
    {
        public void SetIsNeedEditor(bool isNeed)
        {
        }

        public void SetFrameIntervalKey(int frameInterval)
        {
        }

        public void SetAverageBit(double averageBits)
        {
        }

        public LGScreenRecordOperate Operate { get; set; }
    }
}
