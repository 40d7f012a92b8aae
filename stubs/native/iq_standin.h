/*
 * Shared by the device stand-ins (hfspy.c, prisatro.c), which stand in for receiver libraries
 * that can't be had: the IQ stream a plain device delivers. A thread of its own makes blocks of
 * BLOCK samples at the set sample rate, paced in real time: one carrier of the air at a fixed
 * frequency (shown at its offset from the tuned frequency while inside the band), at the gain
 * the device's settings give, over a faint noise floor. Each block goes to the driver's
 * callback; a non-zero return ends the stream. The variable named by the device
 * (NAME_STANDIN_BLOCKS=N) ends the stream on its own after N blocks, as a device that hangs.
 */
#include <math.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

#define BLOCK 16384
#define CARRIER_AMPLITUDE 0.5
#define NOISE_AMPLITUDE 0.001

typedef struct { float re, im; } complex_t;

typedef struct {
    pthread_t thread;
    int started;                /* a thread runs or ended and is not yet joined */
    volatile int running;       /* cleared to end the thread */
    volatile int streaming;     /* the thread delivers blocks */
    volatile double rate;       /* samples a second */
    volatile double frequency;  /* tuned, Hz */
    volatile double gain_db;    /* of the carrier */
    double station;             /* the carrier's frequency, Hz */
    long blocks_left;           /* 0: endless */
    double phase;
    uint32_t noise;
    int (*deliver)(void *dev, complex_t *buf, int n);
    void *dev;
    complex_t buf[BLOCK];
} iq_stream;

static float iq_noise(iq_stream *s)
{
    s->noise = s->noise * 1664525u + 1013904223u;
    return (float)(NOISE_AMPLITUDE * ((double)(s->noise >> 8) / (1 << 23) - 1.0));
}

static void *iq_stream_run(void *arg)
{
    iq_stream *s = arg;
    struct timespec next;
    clock_gettime(CLOCK_MONOTONIC, &next);
    while (s->running) {
        double rate = s->rate;
        double offset = s->station - s->frequency;
        double amplitude = fabs(offset) < rate / 2 ? CARRIER_AMPLITUDE * pow(10, s->gain_db / 20) : 0;
        double step = 2 * M_PI * offset / rate;
        for (int i = 0; i < BLOCK; i++) {
            s->buf[i].re = (float)(amplitude * cos(s->phase)) + iq_noise(s);
            s->buf[i].im = (float)(amplitude * sin(s->phase)) + iq_noise(s);
            s->phase = fmod(s->phase + step, 2 * M_PI);
        }
        if (s->deliver(s->dev, s->buf, BLOCK) != 0 || (s->blocks_left > 0 && --s->blocks_left == 0)) {
            break;
        }
        long ns = next.tv_nsec + (long)(1e9 * BLOCK / rate);
        next.tv_sec += ns / 1000000000L;
        next.tv_nsec = ns % 1000000000L;
        clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &next, NULL);
    }
    s->streaming = 0;
    return NULL;
}

static int iq_stream_start(iq_stream *s, const char *blocks_variable)
{
    if (s->started) {
        return -1;
    }
    const char *blocks = getenv(blocks_variable);
    s->blocks_left = blocks ? atol(blocks) : 0;
    s->running = 1;
    s->streaming = 1;
    if (pthread_create(&s->thread, NULL, iq_stream_run, s) != 0) {
        s->running = s->streaming = 0;
        return -1;
    }
    s->started = 1;
    return 0;
}

/* Called from the stream's own thread (its callback), the thread is left to end by itself. */
static void iq_stream_stop(iq_stream *s)
{
    if (!s->started) {
        return;
    }
    s->running = 0;
    if (pthread_equal(s->thread, pthread_self())) {
        pthread_detach(s->thread);
    } else {
        pthread_join(s->thread, NULL);
    }
    s->started = 0;
    s->streaming = 0;
}
