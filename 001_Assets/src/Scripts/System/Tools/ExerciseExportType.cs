// The kinds of exercises made from a scene.
public enum ExerciseExportType { None, Pair, Complete, Place, Choice, Quiz, YesNo, Related }
