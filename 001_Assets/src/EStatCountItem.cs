// Index into StatLog's per-game counters.
public enum EStatCountItem { TOTAL_PLACED_BLOCKS = 0 }
