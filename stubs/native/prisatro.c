/*
 * Stand-in for the PRISATRO receiver's native library (prisatro), which can't be had: a plain
 * device. One device can be open at a time. Its model name is "PRISATRO stand-in", or the value
 * of PRISATRO_STANDIN_MODEL. It offers the native rates 1 125 000 and 750 000 S/s and tunes
 * 40 kHz to 3.15 GHz; it streams IQ (iq_standin.h) with the air's one carrier at 7 202 000 Hz,
 * 2 kHz above the front-end's default frequency. Antenna 2 gets the carrier 20 dB weaker than
 * antenna 1. Preamp/attenuator: 0 preamp (+10 dB, offered from 30 MHz up), 1 0 dB, 2 -10 dB,
 * 3 -20 dB, 4 Auto (the device applies -10 dB and reports it). PRISATRO_STANDIN_BLOCKS=N ends
 * each stream after N blocks, as a device that hangs.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include "iq_standin.h"

#define STATION_HZ 7202000.0
#define PREAMP_FROM_HZ 30000000ULL
#define AUTO 4
#define AUTO_LEVEL 2

typedef struct {
    complex_t *samples;
    int sample_count;
    void *ctx;
} prisatro_transfer;

typedef int (*prisatro_sample_cb)(prisatro_transfer *transfer);

typedef struct {
    iq_stream stream;
    prisatro_sample_cb cb;
    void *ctx;
    uint64_t frequency;
    uint32_t antenna;
    uint32_t amp_attenuator;
    char model[64];
} prisatro_dev;

static const uint32_t sample_rates[] = { 1125000, 750000 };
static const uint32_t antennas[] = { 1, 2 };
static const uint32_t amp_attenuators[] = { 0, 1, 2, 3, AUTO };
static const double level_db[] = { 10, 0, -10, -20 };
static int in_use;

static int deliver(void *dev, complex_t *buf, int n)
{
    prisatro_dev *d = dev;
    prisatro_transfer transfer = { buf, n, d->ctx };
    return d->cb(&transfer);
}

static uint32_t level_in_effect(prisatro_dev *dev)
{
    return dev->amp_attenuator == AUTO ? AUTO_LEVEL : dev->amp_attenuator;
}

static void update_gain(prisatro_dev *dev)
{
    uint32_t level = level_in_effect(dev);
    dev->stream.gain_db = (level < 4 ? level_db[level] : 0) - (dev->antenna == 2 ? 20 : 0);
}

/* With len 0 the count goes into *buf; otherwise up to len values are copied. */
static int get_list(const uint32_t *list, uint32_t count, uint32_t *buf, uint32_t len)
{
    if (len == 0) {
        *buf = count;
    } else {
        memcpy(buf, list, sizeof(uint32_t) * (len < count ? len : count));
    }
    return 0;
}

int prisatro_open(prisatro_dev **dev)
{
    if (in_use) {
        *dev = NULL;
        return -1;
    }
    prisatro_dev *d = calloc(1, sizeof(prisatro_dev));
    const char *model = getenv("PRISATRO_STANDIN_MODEL");
    strncpy(d->model, model && *model ? model : "PRISATRO stand-in", sizeof(d->model) - 1);
    d->stream.rate = sample_rates[0];
    d->stream.station = STATION_HZ;
    d->stream.deliver = deliver;
    d->stream.dev = d;
    d->antenna = 1;
    d->amp_attenuator = 1;
    in_use = 1;
    *dev = d;
    return 0;
}

void prisatro_close(prisatro_dev *dev)
{
    iq_stream_stop(&dev->stream);
    free(dev);
    in_use = 0;
}

const char *prisatro_get_modelname(prisatro_dev *dev)
{
    return dev->model;
}

int prisatro_get_samplerates(prisatro_dev *dev, uint32_t *buf, uint32_t len)
{
    return get_list(sample_rates, 2, buf, len);
}

/* Preamp (0) only from PREAMP_FROM_HZ up. */
int prisatro_get_amp_attenuators(prisatro_dev *dev, uint32_t *buf, uint32_t len)
{
    int skip = dev->frequency < PREAMP_FROM_HZ;
    return get_list(amp_attenuators + skip, 5 - skip, buf, len);
}

int prisatro_get_antennas(prisatro_dev *dev, uint32_t *buf, uint32_t len)
{
    return get_list(antennas, 2, buf, len);
}

void prisatro_get_frequency_range(prisatro_dev *dev, uint64_t *min, uint64_t *max)
{
    *min = 40000ULL;
    *max = 3150000000ULL;
}

void prisatro_set_samplerate(prisatro_dev *dev, uint32_t rate)
{
    dev->stream.rate = rate;
}

void prisatro_set_frequency(prisatro_dev *dev, uint64_t hz)
{
    dev->frequency = hz;
    dev->stream.frequency = (double)hz;
}

void prisatro_set_antenna(prisatro_dev *dev, uint32_t antenna)
{
    dev->antenna = antenna;
    update_gain(dev);
}

void prisatro_set_amp_attenuator(prisatro_dev *dev, uint32_t value)
{
    dev->amp_attenuator = value;
    update_gain(dev);
}

/* mode: 1 in Auto, else 0; att: the level in effect. */
void prisatro_get_current_amp_attenuator(prisatro_dev *dev, uint32_t *mode, uint32_t *att)
{
    *mode = dev->amp_attenuator == AUTO;
    *att = level_in_effect(dev);
}

int prisatro_start(prisatro_dev *dev, prisatro_sample_cb cb, void *ctx)
{
    dev->cb = cb;
    dev->ctx = ctx;
    return iq_stream_start(&dev->stream, "PRISATRO_STANDIN_BLOCKS");
}

void prisatro_stop(prisatro_dev *dev)
{
    iq_stream_stop(&dev->stream);
}

int prisatro_is_streaming(prisatro_dev *dev)
{
    return dev->stream.streaming;
}
