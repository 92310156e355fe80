// Placeholder until the host is written.
public static class Program { public static int Main() { return 0; } }
