/*
 * Stand-in for the HF Spy receiver's native library (hfspy), which can't be had: a plain device.
 * One device can be open at a time. It streams 650 kS/s IQ (iq_standin.h) with the air's one
 * carrier at 7 120 000 Hz, 20 kHz above the front-end's default frequency; the attenuator's
 * steps 0 to 6 take 6 dB each off the carrier. HFSPY_STANDIN_BLOCKS=N ends each stream after
 * N blocks, as a device that hangs.
 */
#include <stdint.h>
#include <stdlib.h>
#include "iq_standin.h"

#define SAMPLE_RATE 650000
#define STATION_HZ 7120000.0

enum { HFSPY_SUCCESS = 0, HFSPY_ERROR = -1 };

typedef struct {
    complex_t *samples;
    int sample_count;
    uint64_t dropped_samples;
    void *ctx;
} hfspy_transfer;

typedef int (*hfspy_sample_cb)(hfspy_transfer *transfer);

typedef struct {
    iq_stream stream;
    hfspy_sample_cb cb;
    void *ctx;
} hfspy_dev;

static int in_use;

static int deliver(void *dev, complex_t *buf, int n)
{
    hfspy_dev *d = dev;
    hfspy_transfer transfer = { buf, n, 0, d->ctx };
    return d->cb(&transfer);
}

int hfspy_open(hfspy_dev **dev)
{
    if (in_use) {
        *dev = NULL;
        return HFSPY_ERROR;
    }
    hfspy_dev *d = calloc(1, sizeof(hfspy_dev));
    d->stream.rate = SAMPLE_RATE;
    d->stream.station = STATION_HZ;
    d->stream.deliver = deliver;
    d->stream.dev = d;
    in_use = 1;
    *dev = d;
    return HFSPY_SUCCESS;
}

void hfspy_close(hfspy_dev *dev)
{
    iq_stream_stop(&dev->stream);
    free(dev);
    in_use = 0;
}

int hfspy_start(hfspy_dev *dev, hfspy_sample_cb cb, void *ctx)
{
    dev->cb = cb;
    dev->ctx = ctx;
    return iq_stream_start(&dev->stream, "HFSPY_STANDIN_BLOCKS") == 0 ? HFSPY_SUCCESS : HFSPY_ERROR;
}

void hfspy_stop(hfspy_dev *dev)
{
    iq_stream_stop(&dev->stream);
}

void hfspy_set_freq(hfspy_dev *dev, uint32_t hz)
{
    dev->stream.frequency = hz;
}

void hfspy_set_att(hfspy_dev *dev, uint8_t att)
{
    dev->stream.gain_db = -6.0 * att;
}

int hfspy_is_streaming(hfspy_dev *dev)
{
    return dev->stream.streaming;
}
