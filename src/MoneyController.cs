public class MoneyController {
    static int _money = 0;

    public static int GetMoney() {
        return _money;
    }

    public static int SetMoney(int a) {
        _money += a;
        return _money;
    }

    /// <summary>
    /// Subtracts only when the balance covers the amount, and reports whether it did.
    /// </summary>
    public static bool DrawMoney(int a) {
        if (_money>=a) {
            _money -= a;
            return true;
        }
        return false;
    }

}
