namespace FruitGarden
{
    /// <summary>
    /// Base of items that sit on the board edges (Bar).
    /// </summary>
    public class OutItem : Item
    {
    }
}
