/// <summary>
/// Static money balance: SetMoney adds to it rather than replacing it, and DrawMoney subtracts only
/// when the balance suffices.
/// </summary>
public class MoneyController {
    static int _money = 0;

    public static int GetMoney() {
        return _money;
    }

    public static int SetMoney(int amount) {
        _money += amount;
        return _money;
    }

    public static bool DrawMoney(int amount) {
        if (_money>=amount) {
            _money -= amount;
            return true;
        }
        return false;
    }

}
