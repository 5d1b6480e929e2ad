/*
 * Difficulty bit flags that combine with bitwise OR; for example, EASY|HARD equals 2+8=10.
 */
using System;

[Flags]
public enum DifficultyCondition
{
    TUTORIAL = 1 << 0, 
    EASY = 1 << 1,     
    MEDIUM = 1 << 2,   
    HARD = 1 << 3      
}
