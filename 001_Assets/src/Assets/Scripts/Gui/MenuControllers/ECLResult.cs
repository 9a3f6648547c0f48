// Results of CLLibPlugin's compose-mail and open-contacts requests (its stand-in answers 3: a contact was picked).
public enum ECLResult { ECLRInProgress = 0, ECLRSuccess = 1, ECLRFailed = 2, ECLRPicked = 3, ECLRTimeout = 4, ECLRNoPerms = 5 }
