/// <summary>
/// The game's enumerations. NinoType and ZombieType index GameAA.Ninos and GameAA.Zombies, so their
/// order is the order of the shipped data.
/// </summary>
public enum NinoType { Nino, Nina }

public enum PlayerState { Null, Disabled, Purchased }

public enum CarType { Car, CarFast, Truck }

public enum ZombieType { Zombie, Mariachi, Any }

public enum ChallengeType { TotalLane, SafeLane, CarLane, CollectedCoins, KilledZombies, PosLane }

public enum EnemyState { Wait, Warn, Chase, Attack, Die }

public enum EnemyStateToAnimation { Idle, Attack1, Attack2, Run, Die }

public enum PlayerStateToAnimation { Idle, Idle2, Run }

public enum Enemies { Zombie, Mariachi }

public enum Characters { Nino, Nina }

public enum IAPType { Coin, Heart }
