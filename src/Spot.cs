/// <summary>
/// Plain record of a name, column, row, index and two float values.
/// </summary>
public class Spot {
    public string spotName;
    public int column;
    public int row;
    public int index;
    public float valueA;
    public float valueB;

    public Spot() {
    }
}
