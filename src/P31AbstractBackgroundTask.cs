/*
 * Abstract P31AbstractTask subtype whose only constructor is protected and empty, so it can be
 * created only through subclasses.
 */
using UnityEngine;


public abstract class P31AbstractBackgroundTask : P31AbstractTask
{
    protected P31AbstractBackgroundTask()
    {}
}
