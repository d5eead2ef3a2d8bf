/// <summary>
/// The trailing comments say where the given value lands for each action: as a frame to jump to, as
/// a stop frame, or as a maximum repeat count.
/// </summary>
public enum ESpriteAnimationScenarioAction
{
    Play,               //Воспроизведение анимации (значение из текущего кадра увеличится)
    PlayAndJamp,        //Воспроизведение анимации с переходом на указанный кадр (указанное значение придется на начало кадра)
    PlayAndStop,        //Воспроизведение анимации с последующей остановкой в конечном кадре (указанное значение придется на первый необработанный кадр)
    PlayAndStopEvent,   //Воспроизведение анимации с последующим возбуждением события по окончании (указанное значение придется на первый необработанный кадр)
    /// <summary>
    /// Loop takes no value and repeats until changed.
    /// </summary>
    Loop,               //Воспроизведение анимации по кругу
    LoopCount,          //Воспроизведение анимации несколько раз (указанное значение является максимально допустимым)
    LoopCountAndJamp,   //Воспроизведение анимации в несколько повторов с переходом на определенный кадр (указанное значение придется на начало кадра)
}
