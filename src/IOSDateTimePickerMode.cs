/// <summary>
/// Picker modes numbered from one: time, date, both, or countdown.
/// </summary>
public enum IOSDateTimePickerMode {
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4
}
