/*
 * Contract for running one action on every item of a list, optionally in parallel, with an
 * overload that caps the thread count.
 */
using System;
using System.Collections.Generic;

public interface IBatchProcessor<T>
{
    void Process(List<T> items, Action<T> action, bool parallel);
    void Process(int maxThreads, List<T> items, Action<T> action, bool parallel);
}
