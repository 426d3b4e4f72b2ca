using System;
using UnityEngine;

/// <summary>
/// Base for chunk decorators; the default Decorate places nothing.
/// </summary>
public class DecorationGenerator
{
    public DecorationGenerator() { }

    /// <summary>
    /// デコレーションを呼び出す
    /// "GenerateTask"タスクからデコレーションを呼び出す
    /// </summary>
    /// <param name="chunk"></param>
    /// <param name="rand"></param>
    public virtual void Decorate(Chunk chunk, System.Random rand) { }
}
