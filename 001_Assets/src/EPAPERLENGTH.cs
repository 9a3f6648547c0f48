// Number of middle pieces OSDElements.OSDPaper_Set puts between the top and the bottom of the message paper.
public enum EPAPERLENGTH { eZERO = 0, eONE = 1, eTWO = 2, eTHREE = 3 }
