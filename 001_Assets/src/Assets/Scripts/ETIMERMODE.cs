// GameTimer counts up (classic) or down (arcade).
public enum ETIMERMODE { eUp, eDown }
