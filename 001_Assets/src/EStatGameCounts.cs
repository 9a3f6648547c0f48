// Size of StatLog's per-game counters (one per EStatCountItem).
public enum EStatGameCounts { GAMECOUNT_MAX = EStatCountItem.TOTAL_PLACED_BLOCKS + 1 }
