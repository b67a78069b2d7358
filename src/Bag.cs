/*
 * Tracks bag capacity and the price of one more cell.
 */
using UnityEngine;

public class Bag {
    public int size = 25;

    private const int MIN_SIZE = 25;
    private const int COST = 100;
    public int cost {
        get {
            // Size 27 costs (27 - 25) * 100 = 200; at 25 or less the price is 50.
            int calc = (size - MIN_SIZE) * COST;
            return calc > 0 ? calc : 50; // 50 default cost
        }
    }

    public void AddNewCell() {
        size ++;
    }
}
