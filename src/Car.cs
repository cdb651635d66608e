using UnityEngine;

/// <summary>
/// Plain data holder for one car kind.
/// </summary>
public class Car
{
    private int id;
    private string name;
    private CarType carType;

    public int ID { get { return this.id; } set { this.id = value; } }
    public string Name { get { return this.name; } set { this.name = value; } }
    public CarType CarType { get { return this.carType; } set { this.carType = value; } }
}
