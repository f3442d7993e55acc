/*
 * Simulates drag scrolling with momentum and an elastic bounce at each end. The position is kept
 * as a fraction of the scrollable range: 0 is the top, 1 is the end, and values beyond them mean
 * the content is overscrolled. The owner sets DisplaySize and ContentSize in pixels and calls
 * Update once per frame with the pointer position and two flags; ScrollAmount converts the
 * fraction to and from a pixel offset. While dragging, pointer movement moves the position and
 * sets the speed. After release the speed decays, and past an end it is braked harder and, once it
 * stops, pulled back to the edge. Time steps come from DateTime.Now.
 */
using UnityEngine;
using System;

namespace UI
{
    /// <summary>
    /// Handles scrolling physics
    /// </summary>
    public class UIScroller
    {
        public const long SECONDS_TO_100_NANOSECONDS = 10000000L;
        
        private const float MAXIMUM_BOUNCE_SCREEN_PERCENTAGE = 0.05f;
        private const float DECELERATION = 8.106996f;

        private float lastMousePosition;
        /// <summary>
        /// Starts at 0, so the first Update sees a very large time step. A resting scroller stays
        /// put because its speed is clamped at zero.
        /// </summary>
        private long lastUpdate100ns;
        /// <summary>
        /// Speed in fractions of the range per second.
        /// </summary>
        private float lastSpeed;
        /// <summary>
        /// Set while the scroller is pulling back from overscroll; bounceDistance is the overshoot
        /// at the moment the pull-back began.
        /// </summary>
        private bool bounceReturning;
        private float bounceDistance;

        private float deceleration = DECELERATION;
        /// <summary>
        /// The deceleration in use, rescaled to fraction units and raised when the position runs
        /// past an end.
        /// </summary>
        private float actualDeceleration = DECELERATION;

        private float percentage;
        private float displaySize;
        private float contentSize;

        public UIScroller()
        {
            
        }

        public UIScroller(float deceleration)
        {
            this.deceleration = deceleration;
        }

        public float Percentage
        {
            get { return percentage; }
            set { percentage = value; }
        }

        public float DisplaySize
        {
            get { return displaySize; }
            set { displaySize = value; }
        }

        public float ContentSize
        {
            get { return contentSize; }
            set { contentSize = value; }
        }

        public float ScrollAmount
        {
            get
            {
                // Example: content 1000 and display 400 at a percentage of 0.5 gives 300 pixels.
                // When the content is no taller than the display, the getter returns 0 and the
                // setter stores 0.
                return contentSize > displaySize ? (percentage * (contentSize - displaySize)) : 0;
            }
            set
            {
                percentage = contentSize > displaySize ? (value / (contentSize - displaySize)) : 0;
            }
        }

        public void Update(float mousePosition, bool isScrolling, bool resetScrollPosition)
        {
            // Ticks per second = 10,000,000
            long nowTicks100ns = DateTime.Now.Ticks;
            float timeDeltaSeconds = (nowTicks100ns - lastUpdate100ns) / (float)SECONDS_TO_100_NANOSECONDS;
            float speedDelta;

            if (isScrolling)
            {
                float previousScrollPercentage = percentage;
                bounceReturning = false;

                if (resetScrollPosition)
                {
                    // Taking the current pointer as the reference makes this frame's movement
                    // zero.
                    lastMousePosition = mousePosition;
                }

                if (contentSize > displaySize)
                {
                    float scrollDelta = 0f;
                    float scrollAmount = ScrollAmount;

                    // Converts the base deceleration to fraction units. Example: display 400 and
                    // content 1200 scale it by 0.5.
                    actualDeceleration = deceleration * displaySize / (contentSize - displaySize);

                    // Content more than twice the display height moves one pixel per pointer
                    // pixel. Shorter content scales the movement by 2 * display / content, so with
                    // display 400 and content 600 a 30-pixel drag moves 40 pixels.
                    if (contentSize > 2f * displaySize)
                    {
                        scrollDelta = mousePosition - lastMousePosition;
                    }
                    else
                    {
                        scrollDelta = (mousePosition - lastMousePosition) * 2f * displaySize / contentSize;
                    }

                    // The pointer y grows downward, so dragging down lowers the offset and the
                    // content follows the pointer.
                    scrollAmount -= scrollDelta;
                    percentage = scrollAmount / (contentSize - displaySize);

                    // Cap scroll position to a set amount past the actual bounds
                    if (percentage < 0f)
                    {
                        // Movement further past an end is held back: a previous value of -0.01 and
                        // a new value of -0.03 stay at -0.01, and a jump from 0.2 to -0.1 stops at
                        // 0. Moving back toward the range is allowed.
                        if (previousScrollPercentage > percentage)
                        {
                            percentage = Mathf.Min(previousScrollPercentage, 0f);
                        }
                    }
                    else if (percentage > 1f)
                    {
                        if (previousScrollPercentage < percentage)
                        {
                            percentage = Mathf.Max(previousScrollPercentage, 1f);
                        }
                    }
                }
                else
                {
                    // Content that fits is pinned to the top and has no momentum.
                    actualDeceleration = 0f;
                    percentage = 0f;
                }

                lastMousePosition = mousePosition;

                // The release speed is this frame's change divided by its time, and a zero time
                // step keeps the old speed.
                if (timeDeltaSeconds > 0f)
                {
                    lastSpeed = (percentage - previousScrollPercentage) / timeDeltaSeconds;
                }
            }
            else if (timeDeltaSeconds > 0f)
            {
                float previousScrollPercentage = percentage;

                // Speed decays toward zero without crossing it. Example: speed 0.5/s, deceleration
                // 2/s² and a step of 0.1 s give 0.3/s and a move of 0.03.
                if (!bounceReturning)
                {
                    if (lastSpeed < 0f)
                    {
                        speedDelta = actualDeceleration * timeDeltaSeconds;
                        lastSpeed += speedDelta;

                        if (lastSpeed > 0f)
                        {
                            lastSpeed = 0f;
                        }
                    }
                    else
                    {
                        speedDelta = actualDeceleration * timeDeltaSeconds;
                        lastSpeed -= speedDelta;

                        if (lastSpeed < 0f)
                        {
                            lastSpeed = 0f;
                        }
                    }

                    percentage += lastSpeed * timeDeltaSeconds;
                }

                if (percentage < 0f)
                {
                    if (bounceReturning)
                    {
                        float returnDeceleration = 0f;

                        if (contentSize > displaySize)
                        {
                            returnDeceleration = deceleration * displaySize / (contentSize - displaySize);
                        }

                        // While the overshoot is more than half of bounceDistance the pull-back
                        // speeds up, and over the last half it slows down.
                        if (-percentage <= 0.5f * bounceDistance)
                        {
                            returnDeceleration *= -1f;
                        }

                        percentage += 0.5f * returnDeceleration * timeDeltaSeconds * timeDeltaSeconds + lastSpeed * timeDeltaSeconds;

                        // Reaching or passing the edge snaps to it, stops, and restores the normal
                        // deceleration.
                        if (percentage >= 0f)
                        {
                            percentage = 0f;
                            lastSpeed = 0f;

                            if (contentSize > displaySize)
                            {
                                actualDeceleration = deceleration * displaySize / (contentSize - displaySize);
                            }
                            else
                            {
                                actualDeceleration = 0f;
                            }

                            bounceReturning = false;
                        }
                        else
                        {
                            // v = Sqrt(u^2 + 2as), where ^ is squared
                            float expectedPercentageSpeedSquared = lastSpeed * lastSpeed + 2f * returnDeceleration * (percentage - previousScrollPercentage);

                            // The new speed follows v² = u² + 2as; a zero result snaps to the edge
                            // as well.
                            lastSpeed = Mathf.Sqrt(expectedPercentageSpeedSquared);

                            if (lastSpeed <= 0f)
                            {
                                percentage = 0f;
                                lastSpeed = 0f;

                                if (contentSize > displaySize)
                                {
                                    actualDeceleration = deceleration * displaySize / (contentSize - displaySize);
                                }
                                else
                                {
                                    actualDeceleration = 0f;
                                }

                                bounceReturning = false;
                            }
                        }
                    }
                    else
                    {
                        // A scroller that has stopped past the top starts pulling back. One still
                        // moving gets a deceleration of at least v² / (2d), where d = 0.02 *
                        // display / content. Example: speed 0.5, display 400 and content 1000 give
                        // d = 0.008 and a deceleration of 15.625. The value is only ever raised.
                        if (lastSpeed == 0f)
                        {
                            bounceReturning = true;
                            bounceDistance = -percentage;
                        }
                        else
                        {
                            if (contentSize > displaySize)
                            {
                                // a = speed^2 / (2 * distance to bounce from top)
                                float percentageSpeedSquared = lastSpeed * lastSpeed;
                                float requiredDeceleration = 0.5f * percentageSpeedSquared / (0.02f * displaySize / contentSize);

                                if (actualDeceleration < requiredDeceleration)
                                {
                                    actualDeceleration = requiredDeceleration;
                                }
                            }
                            else
                            {
                                actualDeceleration = 0f;
                            }
                        }
                    }
                }
                else if (percentage > 1f)
                {
                    // Mirrors the top case: the overshoot is percentage - 1 and the movement is
                    // subtracted.
                    if (bounceReturning)
                    {
                        float returnDeceleration = 0f;
                        
                        if (contentSize > displaySize)
                        {
                            returnDeceleration = deceleration * displaySize / (contentSize - displaySize);
                        }

                        if (percentage - 1f <= 0.5f * bounceDistance)
                        {
                            returnDeceleration *= -1f;
                        }

                        percentage -= 0.5f * returnDeceleration * timeDeltaSeconds * timeDeltaSeconds + lastSpeed * timeDeltaSeconds;

                        if (percentage <= 1f)
                        {
                            percentage = 1f;
                            lastSpeed = 0f;

                            if (contentSize > displaySize)
                            {
                                actualDeceleration = deceleration * displaySize / (contentSize - displaySize);
                            }
                            else
                            {
                                actualDeceleration = 0f;
                            }

                            bounceReturning = false;
                        }
                        else
                        {
                            // v = Sqrt(u^2 + 2as), where ^ is squared
                            float expectedPercentageSpeedSquared = lastSpeed * lastSpeed + 2f * returnDeceleration * (previousScrollPercentage - percentage);

                            lastSpeed = Mathf.Sqrt(expectedPercentageSpeedSquared);

                            if (lastSpeed <= 0f)
                            {
                                percentage = 1f;
                                lastSpeed = 0f;
                                
                                if (contentSize > displaySize)
                                {
                                    actualDeceleration = deceleration * displaySize / (contentSize - displaySize);
                                }
                                else
                                {
                                    actualDeceleration = 0f;
                                }

                                bounceReturning = false;
                            }
                        }
                    }
                    else
                    {
                        // Mirrors the top case: stopping starts the pull-back, and moving on
                        // raises the deceleration.
                        if (lastSpeed == 0f)
                        {
                            bounceReturning = true;
                            bounceDistance = percentage - 1f;
                        }
                        else
                        {
                            if (contentSize > displaySize)
                            {
                                // a = speed^2 / (2 * distance to bounce from bottom)
                                float percentageSpeedSquared = lastSpeed * lastSpeed;
                                float requiredDeceleration = 0.5f * percentageSpeedSquared / (0.02f * displaySize / contentSize);

                                if (actualDeceleration < requiredDeceleration)
                                {
                                    actualDeceleration = requiredDeceleration;
                                }
                            }
                            else
                            {
                                actualDeceleration = 0f;
                            }
                        }
                    }
                }
                else
                {
                    // Inside the range, the pull-back flag is cleared.
                    bounceReturning = false;
                }
            }

            // Stored on every call, including drag frames, so the first coasting frame measures
            // its time from the last drag frame.
            lastUpdate100ns = nowTicks100ns;
        }
    }
}
