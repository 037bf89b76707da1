// Work queued by Perform.OnMainThread.
public delegate void Task();
