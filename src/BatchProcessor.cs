using System;
using System.Collections.Generic;
using System.Threading.Tasks;

// Runs an action on every item, on up to maxThreads threads when parallel, else one after the other.
public class BatchProcessor<T> : IBatchProcessor<T>
{
    public void Process(List<T> items, Action<T> action, bool parallel)
    {
        Process(Environment.ProcessorCount, items, action, parallel);
    }

    public void Process(int maxThreads, List<T> items, Action<T> action, bool parallel)
    {
        if (!parallel || maxThreads <= 1)
        {
            items.ForEach(action);
            return;
        }
        Parallel.ForEach(items, new ParallelOptions { MaxDegreeOfParallelism = maxThreads }, action);
    }
}
