// Kind of an arcade brick (BrickProperties.type); a plain brick is None.
public enum PowerUpType { None, LayerMultiplierBonus, FreeBrickBonus, Rewind, ExtraTime }
