using System;

/// <summary>
/// Представляет делегата процедуры, которая обрабатывает событие и возвращает результат обработки.
/// </summary>
public delegate bool EventHandlerBoolean(object sender, EventArgs e);
