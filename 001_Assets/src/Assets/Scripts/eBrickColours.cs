// Arcade brick colours (BrickProperties.colourID, TowerSetUp.BrickSetVisual), numbered as ArcadeFlash's colours and
// ArcadeScript's points are: the rarer the colour, the more points (red 9 bricks 100, purple 12 75, blue 15 50, green 18 25).
public enum eBrickColours { RED = 0, GREEN = 1, PURPLE = 2, BLUE = 3 }
