/*
 * Holds one timed step for LogPerfo: the constructor starts a Stopwatch and notes the wall-clock
 * start, and StopSequence marks it stopped and records elapsed milliseconds.
 */
using System;
using System.Diagnostics;
namespace Tools
{
    public class Sequence
    {
        public string Id;
        public State state;
        public string name;
        public int startTime;
        public int stopTime;
        public double duration;
        public double RAMComsuption;
        public ushort level;
        public ushort deep;
        public string remarks;
        public DateTime time;
        private Stopwatch sw;

        public Sequence(string Id, string name, ushort level, string remark, ushort deep)
        {
            this.Id = Id;
            this.name = name;
            this.level = level;
            this.deep = deep;
            this.sw = Stopwatch.StartNew();
            this.state = State.Start;
            this.remarks = remark;
            this.time = DateTime.Now;
        }

        public void StopSequence()
        {
            this.state = State.Stop;
            this.sw.Stop();
            this.duration = sw.ElapsedMilliseconds;
            // This is the total process working set in bytes at stop, not a difference from the
            // start; LogPerfo divides it by 1024 to print KB.
            this.RAMComsuption = Environment.WorkingSet;
        }
    }
}
