using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MyAnimationSegment
{
    // Название
    public string name;
    // Ключевой кадр начала
    public int startKeyFrame;
    // Ключевой кадр окончания
    public int endKeyFrame;
    // Длина сегмента в секундах
    public float length;
    // Начало сегмента в секундах
    public float startTime;
    // Окончание сегмента в секундах
    public float endTime;
    // События анимации
    public List<MyAnimationEvent> events;
    // Копия событий анимации
    public List<MyAnimationEvent> eventsCash;

    /// <summary>
    /// Times are in seconds from key frames: frames 10 to 40 at 20 fps give start 0.5, end 2.0,
    /// length 1.5. frameRate must not be zero.
    /// </summary>
    public MyAnimationSegment(string _name, int _startKeyFrame, int _endKeyFrame, int frameRate)
    {
        events = new List<MyAnimationEvent>();
        eventsCash = new List<MyAnimationEvent>();
        name = _name;
        startKeyFrame = _startKeyFrame;
        endKeyFrame = _endKeyFrame;
        length = (float)(_endKeyFrame - _startKeyFrame) / (float)frameRate;
        startTime = (float)_startKeyFrame / (float)frameRate;
        endTime = (float)_endKeyFrame / (float)frameRate;
    }

    /// <summary>
    /// Возобновление к стартовому состоянию
    /// </summary>
    public void Renew()
    {
        // Rebuilds the working list from clones so the originals in events survive each playback.
        eventsCash = new List<MyAnimationEvent>();
        events.ForEach(evnt =>
        {
            eventsCash.Add(evnt.Clone());
        });
    }

    /// <summary>
    /// Проверка наличия событий анимации
    /// </summary>
    /// <param name="time">Текущее время анимации</param>
    /// <param name="gameObject">Объект отправки событий</param>
    public void Evaluate(float time, GameObject gameObject)
    {
        // Проверка наличия событий
        if (eventsCash.Count == 0)
            return;
        // Проверка необходимости срабатывания события
        if (eventsCash[0].time <= time - startTime)
        {
            // Событие работает, отправляем его
            gameObject.SendMessage(eventsCash[0].functionName, eventsCash[0].parametr, SendMessageOptions.DontRequireReceiver);
            // Избавление от обработанных событий
            eventsCash.RemoveAt(0);
        }
    } // Evaluate()
}
