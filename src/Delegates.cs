/// <summary>
/// Callback signatures returning nothing; most take no arguments, ToggleDelegate passes a bool and
/// RatingChenged an int rating.
/// </summary>
public delegate void YesDelegate();
public delegate void ErrorDelegate();
public delegate void PopupCloseDelegate();
public delegate void OperationCompletedDelegate();
public delegate void CompletedDelegate();
public delegate void OnDragDelegate();
public delegate void ToggleDelegate(bool value);
public delegate void RatingChenged(int rating);
