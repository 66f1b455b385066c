/*
 * Holds what IapGuideDialog needs: a source tag, the PayableUnit to offer, and a public callback
 * that runs on close or on a matching purchase; only the callback can be changed after
 * construction.
 */
using System;

public class IapGuideDialogContext : DialogContext
{
    public IapGuideDialogContext(string source, PayableUnit payableUnit, Action action) : base()
    {
        Source = source;
        PayableUnit = payableUnit;
        callback = action;
    }

    public string Source
    {
        get; private set;
    }

    public PayableUnit PayableUnit
    {
        get; private set;
    }

    public Action callback;
}
