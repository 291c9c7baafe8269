/// <summary>
/// Regenerating unit: once the game is in Fight and Life is between 0 and MaxLife, it runs
/// AutoRecBlood every second, adding RecBloodValue and clamping to MaxLife; RecBlood stops a second
/// start, and death cancels the invokes.
/// </summary>
public class RecBloodUnit : GameUnit
{
    public bool RecBlood;
    public int RecBloodValue;

    protected override void Update()
    {
        base.Update();
        if (GameManager.Instance.gameState == GameState.Fight && !RecBlood && !IsInvoking("AutoRecBlood") &&
            Life > 0 && Life < MaxLife)
        {
            RecBlood = true;
            InvokeRepeating("AutoRecBlood", 0f, 1.0f);
        }

        if (state == UnitState.Dead) CancelInvoke();
    }

    public void AutoRecBlood()
    {
        if (Life < MaxLife && Life > 0) Life += RecBloodValue;

        if (Life > MaxLife) Life = MaxLife;
    }
}
