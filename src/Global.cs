/// <summary>
/// State that the second game's scenes share: the selected car and the stats of every car, which
/// TrainSelect fills for cars 0 to 14.
/// </summary>
public static class Global
{
    public static int TrainSelect;
    public static Ship[] ships = new Ship[15];

    public struct Ship
    {
        public string name;
        public float spent, health, speed, rotationspeed, canon, damage, range, boom, accuracy, bullettime;
    }
}
