/// <summary>
/// Works out the count a rooster badge shows; zero hides the badge.
/// </summary>
public delegate int RoosterDelegate();
